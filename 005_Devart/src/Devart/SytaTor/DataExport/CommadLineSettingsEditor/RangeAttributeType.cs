/*
 * Names the start and length parts of a range attribute.
 */
namespace Devart.SytaTor.DataExport.CommadLineSettingsEditor
{
    public enum RangeAttributeType
    {
        Start = 0,
        Length = 1,
    }
}
