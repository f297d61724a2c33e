/*
 * Extends connectable command-line parameters with a script encoding and an archive password. The
 * generator writes the execute switch, the encoding as its numeric code page and the zip password.
 * It then passes every attribute name on to the base generator for the connection-related
 * attributes.
 */
using System.Text;
using Devart.Shell;

namespace Devart.SytaTor.SchemaTools
{
    public class ExecuteCommandLineGenerator : ConnectableCommandLineGenerator
    {
        private IIocContainer container;

        public ExecuteCommandLineGenerator(IIocContainer container, ExecuteCommandLineParameters parameters) : base(container, parameters)
        {
            this.container = container;
        }

        /// <summary>
        /// After the switch, each name, including the three handled here, is still passed to the
        /// base method. The "encoding" branch needs Encoding to be non-null and writes its
        /// CodePage. For example, UTF-8 is written as 65001.
        /// </summary>
        protected override void AppendAttributeText(StringBuilder sb, string attributeName)
        {
            ExecuteCommandLineParameters parameters = (ExecuteCommandLineParameters)this.Parameters;

            switch (attributeName)
            {
                case "execute":
                    this.AppendFormatedAttributeText(sb, attributeName);
                    break;
                case "encoding":
                    this.AppendFormatedAttributeText(sb, attributeName, parameters.Encoding.CodePage.ToString());
                    break;
                case "zippassword":
                    this.AppendFormatedAttributeText(sb, attributeName, parameters.ZipPassword);
                    break;
            }

            base.AppendAttributeText(sb, attributeName);
        }
    }

    public class ExecuteCommandLineParameters : ConnectableCommandLineParameters
    {
        private Encoding encoding;
        /// <summary>
        /// Encoding of the input script.
        /// </summary>
		public Encoding Encoding
        {
            get { return encoding; }
            set { encoding = value; }
        }

        private string zipPassword;
        /// <summary>
        /// Specifies the password if the input archive is encrypted with a password.
        /// </summary>
        public string ZipPassword
        {
            get { return zipPassword; }
            set { zipPassword = value; }
        } 
    }
}
