/*
 * Reads text lines from a stream in blocks of 1024 characters and accepts \r, \n or \r\n as a line
 * end. A partial line is kept between blocks, and prevReadChar lets a \r\n pair that is split
 * across two blocks count as a single break. A line longer than 300000 characters throws
 * LimitExceededException.
 */
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

using Devart.Shell;

namespace Devart.SytaTor.DataImport
{
	internal class TextLineReader
	{
		#region Fields

		private char[] readBuffer = new char[1024];
		private StringBuilder buffer = new StringBuilder(1024);
		private char prevReadChar;
		private int bufferIndex;
		private int charsRead;

		#endregion

		#region Methods

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string ReadLine(StreamReader reader)
		{
			while (true)
			{
				// A bufferIndex of 0 means the block has been used up, so the next block is read.
				if (bufferIndex == 0)
				{
					charsRead = reader.ReadBlock(readBuffer, 0, readBuffer.Length);
					if (charsRead > 0)
					{
						// If \r was the last character of the previous full block, a leading \n
						// here belongs to the same break and is skipped.
						if (prevReadChar == '\r' && readBuffer[0] == '\n')
						{
							bufferIndex++;
						}
						prevReadChar = readBuffer[charsRead - 1];
					}
					else if (buffer.Length > 0)
					{
						prevReadChar = '\0';

						string resultLine = buffer.ToString();
						buffer.Clear();
						return resultLine;
					}
					else
					{
						prevReadChar = '\0';

						return null;
					}
				}

				for (; bufferIndex < charsRead; bufferIndex++)
				{
					if (readBuffer[bufferIndex] == '\r')
					{
						if (readBuffer.Length > (bufferIndex + 1) && readBuffer[bufferIndex + 1] == '\n')
						{
							bufferIndex++;
						}
						bufferIndex++;
						string resultLine = buffer.ToString();
						buffer.Clear();
						return resultLine;
					}
					if (readBuffer[bufferIndex] == '\n')
					{
						bufferIndex++;
						string resultLine = buffer.ToString();
						buffer.Clear();
						return resultLine;
					}
					buffer.Append(readBuffer[bufferIndex]);
					if (buffer.Length >= 300000)
					{
						throw new LimitExceededException();
					}
				}
				bufferIndex = 0;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Reset()
		{
			// Clears the carried state so the reader can start on another stream. bufferIndex 0
			// forces a fresh block read.
			bufferIndex = 0;
			prevReadChar = '\0';
			buffer.Clear();
		}

		#endregion
	}
}
