namespace Devart.SytaTor.SchemaTools
{
  /// <summary>
  /// Where the buffered file stream hands its filled buffers: chunks of characters, then the end of the stream (a file's
  /// text writer, or the dynamic buffer that a database copy reads from). `Ho9y.BoQB` in CopyInterfaces.cs is its
  /// obfuscated twin.
  /// </summary>
  internal interface IBufferedFileStreamWriter
  {
    void Write(char[] buffer, int index, int count);

    void EndWriting();
  }
}
