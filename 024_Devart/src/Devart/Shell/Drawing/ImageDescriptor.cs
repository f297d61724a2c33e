/*
 * Describes an image request by id, pixel size and skin background colour. Equality compares all
 * three fields, while the hash uses only ID. That is consistent, because equal descriptors always
 * share an ID. The one-argument constructor defaults the size to 16x16 and the background to
 * default(SkinColors).
 */
using System.Drawing;

namespace Devart.Shell.Drawing {
    public struct ImageDescriptor {
        public int ID;
        public Size Size;
        public SkinColors BackColor;

        public ImageDescriptor(int id) : this(id, new Size(16, 16)) {
        }

        public ImageDescriptor(int id, Size size) : this(id, size, default(SkinColors)) {
        }

        public ImageDescriptor(int id, Size size, SkinColors backColor) {
            this.ID = id;
            this.Size = size;
            this.BackColor = backColor;
        }

        public bool Equals(ImageDescriptor other) {
            return this.ID == other.ID && this.Size == other.Size && this.BackColor == other.BackColor;
        }

        public override bool Equals(object obj) {
            if (obj is ImageDescriptor) {
                return this.Equals((ImageDescriptor)obj);
            }
            return false;
        }

        /// <summary>
        /// Descriptors that differ only in size or background share a hash code but still compare
        /// unequal.
        /// </summary>
        public override int GetHashCode() {
            return this.ID;
        }
    }
}
