namespace Devart.SytaTor.Trial
{
    /// <summary>
    /// Determines when to show the evaluation form.
    /// </summary>
    public enum ShowEvaluationFormMode
    {
        /// <summary>
        /// Evaluation form is never shown.
        /// </summary>
        Never,

        /// <summary>
        /// Evaluation form is shown at product start.
        /// </summary>
        EveryStart,

        /// <summary>
        /// Evaluation form is shown at product start only when evaluation period has expired.
        /// </summary>
        WhenEvaluationExpired
    }
}
