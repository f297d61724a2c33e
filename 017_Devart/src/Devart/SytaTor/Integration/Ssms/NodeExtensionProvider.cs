using System.Collections.Generic;
using System.Drawing;

using Devart.SytaTor.Integration.Interfaces;

namespace Devart.SytaTor.Integration.Ssms
{
    // Базовый класс для провайдера пользовательского отображения
    internal class NodeExtensionProvider : INodeExtensionProvider
    {
        /// <summary>
        /// Each call returns a new, empty extension; the caller fills it in before registering it.
        /// </summary>
        public INodeExtension CreateNodeExtension()
        {
            return new NodeExtension();
        }
    }

    // Свойства данных для пользовательского отображения
    internal class NodeExtension : INodeExtension
    {
        /// <summary>
        /// All properties start null; Path, ConnectionString and Image must be set before the
        /// extension is added to the manager.
        /// </summary>
        public NodeExtension()
        {
        }

        /// <summary>
        /// Urn of the object, without instance specified.
        /// </summary>
        public string Urn
        {
            get
            {
                return this.urn;
            }
            set
            {
                this.urn = value;
            }
        }

        /// <summary>
        /// Compared by login with the tree node's connection; only nodes on a matching login get
        /// the icon.
        /// </summary>
        public string ConnectionString
        {
            get
            {
                return this.connectionString;
            }
            set
            {
                this.connectionString = value;
            }
        }

        /// <summary>
        /// The image that will be displayed instead the standard icon. Will be not copied, only drawn.
        /// </summary>
        public Image Image
        {
            get
            {
                return this.image;
            }
            set
            {
                this.image = value;
            }
        }

        /// <summary>
        /// The tooltip will be shown, when you hover the mouse over the tab control item
        /// </summary>
        public string Tooltip
        {
            get
            {
                return this.tooltip;
            }
            set
            {
                this.tooltip = value;
            }
        }

        /// <summary>
        /// Free-form value that the manager never reads.
        /// </summary>
        public string Data
        {
            get
            {
                return this.data;
            }
            set
            {
                this.data = value;
            }
        }

        /// <summary>
        /// Путь к объекту. Каждый элемент - это значение свойства @Name
        /// </summary>
        public Queue<string> Path
        {
            get
            {
                return this.path;
            }
            set
            {
                this.path = value;
            }
        }

        // Urn of the object, without instance specified.
        private string urn;
        private string connectionString;
        // The image that will be displayed instead the standard icon. Will be not copied, only drawn.
        private Image image;
        // The tooltip will be shown, when you hover the mouse over the tab control item
        private string tooltip;
        private string data;
        // Путь к объекту. Каждый элемент - это значение свойства @Name
        private Queue<string> path;
    }
}
