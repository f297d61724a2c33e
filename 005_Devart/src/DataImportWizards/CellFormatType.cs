namespace DataImportWizards
{
	/// <summary>
	/// Built-in number formats of an Excel cell, by their BIFF format index; indexes above Text are the workbook's own
	/// formats. Several callers name some indexes differently (Number for Decimal ...): those names are kept as aliases.
	/// </summary>
	internal enum CellFormatType : ushort
	{
		General = 0,
		Integer = 1,
		Decimal = 2,
		IntegerWithSeparator = 3,
		DecimalWithSeparator = 4,
		Currency = 5,
		CurrencyRed = 6,
		CurrencyDecimal = 7,
		CurrencyDecimalRed = 8,
		Percent = 9,
		PercentDecimal = 10,
		Scientific = 11,
		Fraction = 12,
		FractionTwoDigits = 13,
		ShortDate = 14,
		DayMonthYear = 15,
		DayMonth = 16,
		MonthYear = 17,
		TimeAmPm = 18,
		TimeSecondsAmPm = 19,
		Time = 20,
		TimeSeconds = 21,
		DateTime = 22,
		NegativeInParentheses = 37,
		NegativeInParenthesesRed = 38,
		NegativeDecimalInParentheses = 39,
		NegativeDecimalInParenthesesRed = 40,
		Accounting = 41,
		AccountingCurrency = 42,
		AccountingDecimal = 43,
		AccountingCurrencyDecimal = 44,
		MinutesSeconds = 45,
		ElapsedTime = 46,
		MinutesSecondsTenths = 47,
		Engineering = 48,
		Text = 49,

		Number = Decimal,
		NumberThousands = IntegerWithSeparator,
		NumberThousandsDecimal = DecimalWithSeparator,
		AccountingNumber = NegativeInParentheses,
		AccountingNumberRed = NegativeInParenthesesRed,
		AccountingNumberDecimal = NegativeDecimalInParentheses,
		AccountingNumberDecimalRed = NegativeDecimalInParenthesesRed,
		ScientificEngineering = Engineering
	}
}
