/*
 * Splits text from a StreamReader into lines through its own 1024-character buffer, treating \r\n,
 * \r and \n as line ends. The buffer position and the last character of the previous block persist
 * between calls, so the same reader must be passed each time until Reset. At end of stream, any
 * pending unterminated line is returned first, then null.
 */
namespace DataImportWizards
{
    using Devart.Shell;
    using System.Text;
    using System.IO;
    
    internal class LineReader
    {
        private char[] buffer;
        private StringBuilder lineBuilder;
        private char lastChar;
        private int position;
        private int length;

        public LineReader()
        {
            this.buffer = new char[0x400];
            this.lineBuilder = new StringBuilder(0x400);
        }

        public string ReadLine(StreamReader reader)
        {
            while (true)
            {
                // A new block is read only after the previous one is used up, which the position
                // reset to 0 at the end of the outer loop signals.
                if (this.position == 0)
                {
                    this.length = reader.ReadBlock(this.buffer, 0, this.buffer.Length);
                    if (this.length > 0)
                    {
                        // Handles a \r\n split across blocks: the previous block ended with \r and
                        // its line was already returned, so the leading \n is skipped.
                        if ((this.lastChar == '\r') && (this.buffer[0] == '\n'))
                        {
                            this.position++;
                        }
                        this.lastChar = this.buffer[this.length - 1];
                    }
                    else if (this.lineBuilder.Length > 0)
                    {
                        this.lastChar = '\0';
                        string resultStr = this.lineBuilder.ToString();
                        this.lineBuilder.Clear();
                        return resultStr;
                    }
                    else
                    {
                        this.lastChar = '\0';
                        return null;
                    }
                }
                while (this.position < this.length)
                {
                    if (this.buffer[this.position] == '\r')
                    {
                        // A \n directly after \r is consumed as part of the same line end.
                        if ((this.buffer.Length > (this.position + 1)) && (this.buffer[this.position + 1] == '\n'))
                        {
                            this.position++;
                        }
                        this.position++;
                        string resultStr = this.lineBuilder.ToString();
                        this.lineBuilder.Clear();
                        return resultStr;
                    }
                    if (this.buffer[this.position] == '\n')
                    {
                        this.position++;
                        string resultStr = this.lineBuilder.ToString();
                        this.lineBuilder.Clear();
                        return resultStr;
                    }
                    this.lineBuilder.Append(this.buffer[this.position]);
                    // A line that reaches 300000 characters throws LimitExceededException.
                    if (this.lineBuilder.Length >= 300000)
                    {
                        throw new LimitExceededException();
                    }
                    this.position++;
                }
                this.position = 0;
            }
        }

        public void Reset()
        {
            // Clears the pending line and forces a fresh read on the next call, discarding any
            // unread buffered text.
            this.position = 0;
            this.lastChar = '\0';
            this.lineBuilder.Clear();
        }
    }
}
