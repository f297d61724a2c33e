namespace Devart.Shell
{
    public enum VisualStyle
    {
        /// <summary>
        /// OfficeXP
        /// </summary>
        [StringResource(typeof(ShellSR), "SkinOfficeXP")]
        OfficeXP,
        /// <summary>
        /// Office2000
        /// </summary>
        [StringResource(typeof(ShellSR), "SkinOffice2000")]
        Office2000,
        /// <summary>
        /// Office2003
        /// </summary>
        [StringResource(typeof(ShellSR), "SkinOffice2003")]
        Office2003,
        /// <summary>
        /// Office2010Silver
        /// </summary>
        [StringResource(typeof(ShellSR), "SkinOffice2010Silver")]
        Office2010Silver,
        /// <summary>
        /// Office2010Blue
        /// </summary>
        [StringResource(typeof(ShellSR), "SkinOffice2010Blue")]
        Office2010Blue,
        /// <summary>
        /// Office2010Black
        /// </summary>
        [StringResource(typeof(ShellSR), "SkinOffice2010Black")]
        Office2010Black,
        /// <summary>
        /// Office2013
        /// </summary>
        [StringResource(typeof(ShellSR), "SkinOffice2013")]
        Office2013,
        /// <summary>
        /// Office2013LightGray
        /// </summary>
        [StringResource(typeof(ShellSR), "SkinOffice2013LightGray")]
        Office2013LightGray,
        /// <summary>
        /// Office2013DarkGray
        /// </summary>
        [StringResource(typeof(ShellSR), "SkinOffice2013DarkGray")]
        Office2013DarkGray,
        /// <summary>
        /// Office2016
        /// </summary>
        [StringResource(typeof(ShellSR), "SkinOffice2016")]
        Office2016,
        /// <summary>
        /// Office2016Colorful
        /// </summary>
        [StringResource(typeof(ShellSR), "SkinOffice2016Colorful")]
        Office2016Colorful,
        /// <summary>
        /// Office2016Dark
        /// </summary>
        [StringResource(typeof(ShellSR), "SkinOffice2016Dark")]
        Office2016Dark,
        /// <summary>
        /// WindowsSeven
        /// </summary>
        [StringResource(typeof(ShellSR), "SkinWindowsSeven")]
        WindowsSeven,
        /// <summary>
        /// Metropolis
        /// </summary>
        [StringResource(typeof(ShellSR), "SkinMetropolis")]
        Metropolis,
        /// <summary>
        /// MetropolisBlack
        /// </summary>
        [StringResource(typeof(ShellSR), "SkinMetropolisBlack")]
        MetropolisBlack,
        /// <summary>
        /// Vs2010
        /// </summary>
        [StringResource(typeof(ShellSR), "SkinVs2010")]
        Vs2010,
        /// <summary>
        /// Vs2013Light
        /// </summary>
        [StringResource(typeof(ShellSR), "SkinVs2013Light")]
        Vs2013Light,
        /// <summary>
        /// Vs2013Dark
        /// </summary>
        [StringResource(typeof(ShellSR), "SkinVs2013Dark")]
        Vs2013Dark,
        /// <summary>
        /// Vs2013Blue
        /// </summary>
        [StringResource(typeof(ShellSR), "SkinVs2013Blue")]
        Vs2013Blue,
        // Member the shell controls (024) use: styles from this one on are drawn without view borders.
        IntelliJVs2015,
        // Members the parts (003) use.
        Dark = 39,
        DarkMode = 40,
        Gray = 41,
        HighContrast = 42,
        VS2019Light = 43
    }
}
