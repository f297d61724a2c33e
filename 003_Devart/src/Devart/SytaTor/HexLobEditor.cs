/*
 * Edits a binary large value as bytes in a MemoryStream that the lazily created view works on, and
 * writes the stream's buffer back on ApplyChanges.
 */
namespace Devart.SytaTor
{
    using Devart.SytaTor;
    using System;
    using System.IO;
    using System.Linq;

    internal class HexLobEditor : LobDataEditor
    {
        public HexLobEditor() : base()
        {
            this.lazyView = new Lazy<hLG>(() => new hLG(this));
        }
        private MemoryStream stream;
        private Lazy<hLG> lazyView;
        protected override PL7 View
        {
            get
            {
                return this.lazyView.Value;
            }
        }
        public override Boolean IsNull
        {
            get
            {
                return this.stream == null;
            }
        }
        public override void ApplyChanges()
        {
            base.LobData.Value = this.stream.GetBuffer();
        }
        protected override void OnLoadData()
        {
            Byte[] bytes = (this.LobData?.GetFormattedValue(LobFormat.Binary) as Byte[]);
            // A null or empty binary value is treated as not being in this format.
            if (bytes == null || bytes.Length == 0)
            {
                throw new LobFormatException();
            }

            try
            {
                // The stream is writable over the existing array, so edits cannot grow it, and
                // publicly visible, so GetBuffer in ApplyChanges is allowed.
                this.stream = new MemoryStream(bytes, 0, bytes.Count(), true, true);
                this.lazyView.Value.VL6(this.stream);
                base.OnLoadData();
            }
            catch (ArgumentException)
            {
                // Dropping the stream makes IsNull true again.
                this.stream = null;
                throw new LobFormatException();
            }
        }
    }
}
