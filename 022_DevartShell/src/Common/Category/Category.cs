using System;
using System.Drawing;

namespace Devart.Shell.Common.Category
{
    /// <summary>
    /// Represents and implements category of text highlight.
    /// </summary>
    public class Category : ICategory, ICloneable
    {
        private Guid _id;
        private string _name;
        private CategoryShape _shape;
        private Color _color;

        public Category(Guid id, string name, CategoryShape shape, Color color)
        {
            this.Id = id;
            this.Name = name;
            this.Shape = shape;
            this.Color = color;
        }

        #region ICategory Members

        /// <summary>
        /// Gets / sets category ID.
        /// </summary>
        public Guid Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Gets / sets category name.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Gets / sets category shape type.
        /// </summary>
        public CategoryShape Shape
        {
            get { return _shape; }
            set { _shape = value; }
        }

        /// <summary>
        /// Gets / sets category color.
        /// </summary>
        public Color Color
        {
            get { return _color; }
            set { _color = value; }
        }
        #endregion

        #region ICloneable Members

        public object Clone()
        {
            // Color and Guid are value types, so the clone shares only the Name string, which is
            // immutable.
            return new Category(this.Id, this.Name, this.Shape, this.Color);
        }
        #endregion

        #region comparison

        /* Instances of Category are compared by the values of their contents,
         * so Equals and GetHashCode are overloaded. */
        public override bool Equals(object obj)
        {
            var cat = obj as Category;
            if (cat == null) return false;

            // Equality compares all four fields, and the hash uses only Id, so objects that are
            // equal always hash the same.
            return Id == cat.Id
                && Name == cat.Name
                && Shape == cat.Shape
                && Color == cat.Color;
        }

        public override int GetHashCode()
        {
            // The hash depends on Id, which has a public setter; changing Id while the object is
            // stored in a hash set or dictionary makes it impossible to find there.
            return Id.GetHashCode();
        }
        #endregion
    }
}
