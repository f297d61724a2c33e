/*
 * Points at one record slot on a page: a page address plus a slot number.
 */
namespace Records {
    using System.Runtime.CompilerServices;
    using Devart.SqlBackupReader;
    using PageAddresses;

    internal class SlotReference {
        private readonly PageAddress address;
        private readonly int slot;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SlotReference Read(ByteData data, int offset) {
            PageAddress pageAddress = data.ReadStructure<PageAddress>(offset);
            int slotNumber = data.ReadInt16(offset + 6);
            return new SlotReference(pageAddress, slotNumber);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SlotReference(PageAddress address, int slot) {
            this.address = address;
            this.slot = slot;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PageAddress GetAddress() => address;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetSlot() => slot;
    }
}
