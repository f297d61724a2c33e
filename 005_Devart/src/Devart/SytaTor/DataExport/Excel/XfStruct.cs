using System;

namespace Devart.SytaTor.DataExport.Excel
{	
	/// <summary>
	/// Holds up to eight flag bits in one byte. T must convert to a byte through Convert.ToByte, so
	/// a value above 255 throws at run time.
	/// </summary>
	public class XfStruct<T>
	{
		private byte _data = 0;

		/// <summary>
		/// Устанавливает указанный флаг
		/// </summary>
		/// <param name="flag"></param>
		public void SetFlag(T flag, bool set)
		{
			if (set)
			{
				_data |= Convert.ToByte(flag);
			}
			else
			{
				_data &= (byte)~Convert.ToByte(flag);
			}
		}

		/// <summary>
		/// Возвращает значение указанного флага
		/// </summary>
		/// <param name="flag"></param>
		/// <returns></returns>
		public bool GetFlag(T flag)
		{
			var value = Convert.ToByte(flag);
			// True only when every bit of the flag is set, so a mask of several bits needs all of
			// them.
			return (_data & value) == value;
		}

		/// <summary>
		/// Заполняет поле данными для записи
		/// </summary>
		/// <param name="data">байт данных для записи</param>
		public void Fill(byte data)
		{
			_data = data;
		}

		/// <summary>
		/// Возвращает данные для записи
		/// </summary>
		/// <returns></returns>
		public byte GetData()
		{
			return _data;
		}
	}
}
