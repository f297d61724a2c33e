/*
 * Handler signature that receives, as flags, the compare control properties that changed.
 */
namespace Devart.Shell;

public delegate void TextComparePropertyChangedEventHandler(TextCompareControlProperties properties);
