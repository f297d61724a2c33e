/*
 * Supplies the site host name used for update URLs. It starts from a built-in default, which is
 * replaced by the shell's DevartSite setting when that setting is non-empty.
 */
using System;
using System.Configuration;

using Devart.Shell.Common.Utils;

namespace Devart.Shell.Common.HttpHandler {
    public class UpdateParameters {

        public UpdateParameters(IProductInfo product) {
            DevartSite = "devart.com";
            // Any exception while opening the product assembly's configuration or reading the
            // setting is traced, and the default host is kept.
            try {
                Configuration config = ConfigurationManager.OpenExeConfiguration(product.GetType().Assembly.Location);
                ReadFromConfiguration(config);
            }
            catch(Exception ex) {
              ServiceManager.TraceException(this, ex);
            }
        }

        void ReadFromConfiguration(Configuration config) {
          string site = ServiceManager.Shell.GetConfigurationSetting("DevartSite");
          if(!string.IsNullOrEmpty(site))
                DevartSite = site;
        }

        string devartSite;
        public string DevartSite {
            get { return devartSite; }
            private set { devartSite = value; }
        }

    }
}
