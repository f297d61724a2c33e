/*
 * Works out the column type used when data from one SQL Server column is compared with, or merged
 * into, another, and adjusts per-column DML metadata and values. FormColumnType starts from the
 * base result and tries a fixed series of cases, returning at the first that fits: CLR types,
 * same-name or string pairs, numeric pairs, then date and binary cases when the SchemaComparer
 * feature is on, and finally widening to varchar when merging into a string column.
 * CreateDmlColumnInfo adds string-keyed flags to the base column info. ProcessValue wraps plain
 * values into a Variant when a non-sql_variant column feeds a sql_variant column, and
 * GetSqlVariantType chooses the Variant's base type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Devart.SytaTor.Compare;
using Devart.SytaTor;
using Devart.SytaTor.DbObjects;
using Devart.SytaTor.DbObjects.SqlServer;
using Devart.SytaTor.SqlServer;
using Devart.Shell;
using Devart.Data.SqlServer.SqlTypes;
using Devart.Shell.Common.Utils;

namespace Devart.SytaTor.DbObjectControllers
{
    class SqlDmlGeneratorHelper : DmlGeneratorHelper
    {
        public SqlDmlGeneratorHelper(IIocContainer c)
            : base(c)
        {
        }

        /// <summary>
        /// Both types must be SqlColumnType, because the casts below throw otherwise. The merge
        /// flag picks which side wins in the same-type case and which connection supplies the
        /// server information.
        /// </summary>
        public override IDbColumnType FormColumnType(bool merge, bool adjustColumnLength, IDbColumnType modifiedType, IDbColumnType generalType, IOptionGroup options)
        {
            DbColumnType res = (DbColumnType)base.FormColumnType(merge, adjustColumnLength, modifiedType, generalType, options);
            SqlColumnType t1 = (SqlColumnType)modifiedType;
            SqlColumnType t2 = (SqlColumnType)generalType;
            bool isClr1 = t1.IsClr;
            bool isClr2 = t2.IsClr;

            if (isClr1 || isClr2)
            {
                // When merging, the server information comes from the modified column's
                // connection, and otherwise from the general column's. It is null when that column
                // has no connection support.
                IServerInformation info = merge ?
                   (t1.Column.ConnectionSupport == null ? null : t1.Column.ConnectionSupport.ServerInformation) :
                   (t2.Column.ConnectionSupport == null ? null : t2.Column.ConnectionSupport.ServerInformation);

                res = new SqlColumnType();

                // Backup sources, or the CompareClrTypesAsBinary option, take the varbinary path.
                // Every other CLR case is compared as nvarchar text.
                if (t1.Column.ConnectionSupport is ISqlBackupConnectionSupport || t2.Column.ConnectionSupport is ISqlBackupConnectionSupport
                    || (options != null && options.IsOptionSupported("CompareClrTypesAsBinary") && (bool)options.GetValue("CompareClrTypesAsBinary")))
                {
                    // we cannot compare clr data,we compare hexdecimal representation by varbinary
                    if (info == null || info.ServerVersionNumber >= 10 * 1000000)
                    {
                        // A null info is treated like a server whose ServerVersionNumber is
                        // 10,000,000 or above, so it gets the (max) type. Lower values get a
                        // bounded type instead.
                        res.Name = "varbinary(max)";
                    }
                    else
                    {
                        res.Name = "varbinary";
                        // This is the bounded byte limit used when varbinary(max) is not chosen.
                        res.Length = 8000;
                    }
                }
                else
                {
                    if (info == null || info.ServerVersionNumber >= 10 * 1000000)
                    {
                        res.Name = "nvarchar(max)";
                    }
                    else
                    {
                        res.Name = "nvarchar";
                        // nvarchar is bounded at 4000 characters, half of the 8000 used for
                        // varbinary.
                        res.Length = 4000;
                    }
                }
                return res;
            }
            // Types with the same name, or two string types, are returned unchanged. Merging keeps
            // the modified side, and comparing keeps the general side.
            if (modifiedType.Name == generalType.Name || (modifiedType.IsString && generalType.IsString))
            {
                if (!merge)
                    return generalType;
                else
                    return modifiedType;
            }
            // Integer, float, bit and money types form one numeric family. A type in the family
            // paired with one outside it falls through to the later cases.
            if (modifiedType.IsInteger || modifiedType.IsFloat || modifiedType.Name == "bit" || t1.IsMoney)
            {
                if (generalType.IsInteger || generalType.IsFloat || generalType.Name == "bit" || t2.IsMoney)
                {
                    res = new SqlColumnType();

                    // A missing precision or scale counts as 0 in the arithmetic below.
                    int precision1 = t1.Precision ?? 0;
                    int scale1 = t1.Scale ?? 0;
                    int precision2 = t2.Precision ?? 0;
                    int scale2 = t2.Scale ?? 0;

                    // The integral digit count is precision minus scale, so decimal(10,2) has 8.
                    // integral1 is taken from t2 and integral2 from t1.
                    int integral1 = precision2 - scale2;
                    int integral2 = precision1 - scale1;

                    // If either side is approximate, the result is float with the larger
                    // precision.
                    if (t1.IsApproximateNumeric || t2.IsApproximateNumeric)
                    {
                        res.Name = "float";
                        res.Precision = Math.Max(precision1, precision2);
                    }
                    else if (t2.Scale == 0 && t1.Scale == 0)
                    {
                        // This case needs both Scale values to be exactly 0, so a null Scale skips
                        // it even though scale1 and scale2 treat null as 0. On a precision tie the
                        // name comes from t1.
                        res.Name = precision1 >= precision2 ? t1.Name : t2.Name;
                        res.Precision = Math.Max(precision1, precision2);
                        res.Scale = Math.Max(scale1, scale2);
                    }
                    else if (integral1 != integral2)
                    {
                        // Int_1.dec_1 -vs- Int_2.dec_2
                        res.Name = "decimal";

                        // if both numerics have less scale than SqlDecimal, result scale allows maximum precision
                        // other case: to fit reuslt to target decimal type, the scale is reduced to:
                        //  -take integral digits count (Max(Int_1,Int_2))
                        //  -reduce it to SqlTypes.SqDecimal.MaxPrecision
                        //  -take result scale Min(X, Max(dec_1, dec_2))

                        int integral3 = Math.Max(integral2, integral1);

                        // For example, decimal(10,2) against decimal(20,10) gives 8 and 10
                        // integral digits, so integral3 is 10. The scale becomes Min(MaxPrecision
                        // - 10, 10) and the precision is 10 plus that scale, which keeps the
                        // integral digits while capping the total at MaxPrecision.
                        int maxScale = SqlDecimal.MaxPrecision - integral3;
                        res.Scale = Math.Min(maxScale, Math.Max(scale1, scale2));
                        res.Precision = integral3 + res.Scale;
                    }
                    else
                    {
                        // precision and scale are equivalent
                        res.Name = precision1 >= precision2 ? t1.Name : t2.Name;
                        // The integral digit counts are equal here, so taking the larger precision
                        // and the larger scale loses no digits on either side.
                        res.Precision = Math.Max(precision1, precision2);
                        res.Scale = Math.Max(scale1, scale2);
                    }
                    return res;
                }
            }
            // The date and binary adjustments below apply only when the SchemaComparer feature is
            // available.
            if (ServiceManager.Features.IsAvailable("SchemaComparer"))
            {
                // A wider general date/time type is kept, so merged values are not truncated.
                if (modifiedType.IsDateTime && generalType.IsDateTime && generalType.IsWider(modifiedType))
                    return generalType;
                // image sources always become varbinary(max), whatever the target is.
                if (modifiedType.Name == "image")
                {
                    res = new SqlColumnType();
                    res.Name = "varbinary(max)";
                    return res;
                }
                // Binary data going into an image column keeps its own modified type.
                if (t1.IsBinary && generalType.Name == "image")
                {
                    return t1;
                }
            }
            // This case only applies when merging into a target with a positive length. A null
            // Length fails the test.
            if (merge && t2.Length > 0)
            {
                if (generalType.IsString || generalType.Name == "char" || generalType.Name == "nchar")
                {
                    // 8000 is the default varchar length for sources that match none of the cases
                    // below.
                    int maxLength = 8000;

                    if (t1.IsNumeric || t1.IsMoney)
                    {
                        // Numeric and money sources need their precision plus one character, or
                        // plus two for float. For example, numeric(10,2) gives varchar(11).
                        maxLength = t1.Precision.GetValueOrDefault() + (modifiedType.IsFloat ? 2 : 1);
                    }
                    else if (modifiedType.Name == "bit")
                    {
                        // bit needs a single character.
                        maxLength = 1;
                    }

                    res = new SqlColumnType();
                    if (modifiedType.IsBlob)
                    {
                        // Only these three (max) blob names become varchar(max). Any other blob
                        // falls through to varchar with maxLength.
                        if (modifiedType.Name == "nvarchar(max)" || modifiedType.Name == "varchar(max)" || modifiedType.Name == "varbinary(max)")
                        {
                            res.Name = "varchar(max)";
                            return res;
                        }
                    }
                    res.Name = "varchar";
                    res.Length = maxLength;

                }
            }
            // Reaching here returns either the base result or the varchar type built in the merge
            // case.
            return res;
        }

        /// <summary>
        /// The base info is extended with flags under the keys IsFileStream, ChangeTracking and
        /// IsClr. Each flag is set only when it applies, so callers must treat a missing key as not
        /// set.
        /// </summary>
        protected override DmlColumnInfo CreateDmlColumnInfo(bool api, DbColumn importedColumn, DbColumn providedColumn, IList keyColumns, bool computedCanBeUpdated, bool ignoreDefaultValues,
                                                  bool fileStreamSupported, IOptionGroup options)
        {
            DmlColumnInfo res = base.CreateDmlColumnInfo(api, importedColumn, providedColumn, keyColumns, computedCanBeUpdated, ignoreDefaultValues, fileStreamSupported, options);

            SqlColumn column = (SqlColumn)providedColumn;
            SqlColumnType t = (SqlColumnType)column.DataType;

            if (column.IsFileStream)
                res.ExtendedProperties["IsFileStream"] = true;

            if (providedColumn.OwnerObject is SqlTable)
            {
                // Only image and text columns that belong to a table carry the table's
                // ChangeTracking value.
                if ((string)column.DataType == "image" || t.IsText)
                {
                    res.ExtendedProperties["ChangeTracking"] = ((SqlTable)providedColumn.OwnerObject).ChangeTracking;
                }
            }
            if (t.IsClr)
            {
                res.ExtendedProperties["IsClr"] = true;
            }
            return res;
        }

        /// <summary>
        /// Wrapping happens only outside API mode, when the provided column is sql_variant and the
        /// imported one is not. Null values and values that are already a Variant pass through
        /// unchanged.
        /// </summary>
        protected override object ProcessValue(bool api, DbColumn importedColumn, DbColumn providedColumn, object value)
        {
            _ = (SqlColumn)providedColumn;
            if (!api && (string)providedColumn.DataType == "sql_variant" && (string)importedColumn.DataType != "sql_variant")
            {
                _ = (SqlColumn)importedColumn;
                if (MiscUtils.IsNull(value))
                {
                    return value;
                }
                if (value is Variant)
                {
                    return value;
                }
                // This throws ArgumentException when the imported type has no sql_variant base
                // type.
                SqlVariantType baseType = GetSqlVariantType((SqlColumnType)importedColumn.DataType);
                Variant v = default(Variant);
                v.Value = value;
                v.BaseType = (byte)baseType;
                // Precision, scale and length are narrowed to the Variant's byte and short fields.
                v.Precision = (byte)importedColumn.Precision;
                v.Scale = (byte)importedColumn.Scale;
                v.MaxLength = (short)importedColumn.Length;
                // A negative length is replaced by 8000.
                if (v.MaxLength < 0)
                    v.MaxLength = 8000;
                // Unicode base types halve the length, so 8000 becomes 4000.
                if (baseType == SqlVariantType.NChar || baseType == SqlVariantType.NVarChar)
                    v.MaxLength /= 2;
                v.Collation = importedColumn.Collation;
                // A missing collation is stored as an empty string rather than null.
                if (v.Collation == null)
                    v.Collation = String.Empty;
                return v;
            }
            // All other columns and values use the base processing.
            return base.ProcessValue(api, importedColumn, providedColumn, value);
        }

        /// <summary>
        /// Maps a type name to its sql_variant base type. The (max) forms map to the same base
        /// types as their bounded forms, and any name not listed throws.
        /// </summary>
        static SqlVariantType GetSqlVariantType(SqlColumnType type)
        {
            switch ((string)type)
            {
                case "bigint":
                    return SqlVariantType.BigInt;
                case "binary":
                    return SqlVariantType.Binary;
                case "bit":
                    return SqlVariantType.Bit;
                case "char":
                    return SqlVariantType.Char;
                case "date":
                    return SqlVariantType.Date;
                case "datetime":
                    return SqlVariantType.DateTime;
                case "datetime2":
                    return SqlVariantType.DateTime2;
                case "datetimeoffset":
                    return SqlVariantType.DateTimeOffset;
                case "decimal":
                    return SqlVariantType.Decimal;
                case "float":
                    return SqlVariantType.Float;
                case "int":
                    return SqlVariantType.Int;
                case "money":
                    return SqlVariantType.Money;
                case "nchar":
                    return SqlVariantType.NChar;
                case "numeric":
                    return SqlVariantType.Numeric;
                case "nvarchar":
                    return SqlVariantType.NVarChar;
                case "nvarchar(max)":
                    return SqlVariantType.NVarChar;
                case "real":
                    return SqlVariantType.Real;
                case "smalldatetime":
                    return SqlVariantType.SmallDateTime;
                case "smallint":
                    return SqlVariantType.SmallInt;
                case "smallmoney":
                    return SqlVariantType.SmallMoney;
                case "time":
                    return SqlVariantType.Time;
                case "tinyint":
                    return SqlVariantType.TinyInt;
                case "uniqueidentifier":
                    return SqlVariantType.UniqueIdentifier;
                case "varbinary":
                    return SqlVariantType.VarBinary;
                case "varbinary(max)":
                    return SqlVariantType.VarBinary;
                case "varchar":
                    return SqlVariantType.VarChar;
                case "varchar(max)":
                    return SqlVariantType.VarChar;
            }
            throw new ArgumentException(("Unkown SQL type '" + type + "'."));
        }
    }
}
