/*
 * Holds fixed language service Guids for the C#, T-SQL, Basic and MDX editors. They are static
 * readonly fields, so each string is parsed once when the class is first used.
 */
using System;

namespace Devart.SytaTor.Integration.Ssms
{
    static class LanguageServiceGuids
    {
        public static readonly Guid LanguageServiceCSharpSsmsVs2019 = new Guid("2196c0fc-a547-4877-859f-cf8b4f44d953");
        public static readonly Guid LanguageServiceTSqlSsmsVs2019 = new Guid("17DA36F0-F3C2-4DC3-AC50-289864D00913");
        public static readonly Guid LanguageServiceBasicSsmsVs2019 = new Guid("b282502f-8043-480a-9905-6e447aa15520");
        public static readonly Guid LanguageServiceMDXSsmsVs2019 = new Guid("c0c039d8-7567-4a86-8de0-4258d1262ef3");
    }
}
