/*
 * Holds an IDE's name, type and version as one value. When no version is passed, the constructor
 * takes it from the shell's init parameters if they implement IIdeVersionParameters, or else uses
 * 1.0. DisplayName, which ToString also returns, joins the name with a version string that those
 * same parameters format or, without them, the major number alone.
 */
using System;
using System.Data.Common;

using Newtonsoft.Json;

namespace Devart.Shell.DocumentHistory
{
    /// <summary>
    /// Describes IDE type and its version
    /// </summary>
    public struct IdeInfo
    {
        readonly string name;
        readonly IdeType type;
        readonly Version version;

        /// <summary>
        /// Creates new instance of IdeInfo
        /// </summary>
        /// <param name="name">IDE name</param>
        /// <param name="type">IDE type</param>
        /// <param name="version">IDE version</param>
        public IdeInfo(string name, IdeType type, Version version = null)
        {
            this.name = name;
            this.type = type;
            // A constructor-built instance never stores a null version, because the fallback chain
            // ends at 1.0, so DisplayName can read version.Major without a check.
            if (version != null)
                this.version = version;
            else
            {
                IIdeVersionParameters versionParams = ServiceManager.Shell.InitParameters as IIdeVersionParameters;
                if (versionParams != null)
                    this.version = versionParams.IdeVersion;
                else
                    this.version = new Version(1, 0);
            }
        }

        /// <summary>
        /// gets displayable name
        /// </summary>
        public string DisplayName
        {
            get
            {
                string displayVersion;
                IIdeVersionParameters versionParams = ServiceManager.Shell.InitParameters as IIdeVersionParameters;
                // Example: with no version parameters, name "X" and version 2.5, the result is "X
                // 2".
                displayVersion = versionParams != null ? versionParams.GetDisplayVersion(version, type) : version.Major.ToString();

                return name + " " + displayVersion;
            }
        }

        /// <summary>
        /// gets IDE name
        /// </summary>
        public string Name
        {
            get
            {
                return name;
            }
        }

        public IdeType Type
        {
            get { return type; }
        }

        public Version Version
        {
            get { return version; }
        }

        public bool Equals(IdeInfo ideInfo)
        {
            // System.Version compares by value with ==, so two instances built from separate but
            // equal Version objects are equal.
            return Name == ideInfo.Name && Type == ideInfo.Type && Version == ideInfo.Version;
        }

        public override string ToString()
        {
            return DisplayName;
        }
    }
}
