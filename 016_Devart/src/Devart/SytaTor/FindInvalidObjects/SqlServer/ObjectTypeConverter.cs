using System.Collections.Generic;
using System;
using Wintellect.PowerCollections;
using System.Linq;

namespace Devart.SytaTor.FindInvalidObjects.SqlServer
{
    internal static class ObjectTypeConverter
    {
        /// <summary>
        /// Several source codes may map to one model type ("TF" and "IF" both give
        /// TableValuedFunction), so the model-to-code map is one-to-many.
        /// </summary>
        private static List<Tuple<string, string>> types = new List<Tuple<string, string>>()
        {
            // Source type and  a type as in the model
            new Tuple<string, string>("P", "Procedure"),
            new Tuple<string, string>("FN", "ScalarFunction"),
            new Tuple<string, string>("TF", "TableValuedFunction"),
            new Tuple<string, string>("IF", "TableValuedFunction"),
            new Tuple<string, string>("TR", "Trigger"),
            new Tuple<string, string>("V", "View"),
            new Tuple<string, string>("SN", "Synonym"),
        };

        private static MultiDictionary<string, string> sqlTypeToObjectType = new MultiDictionary<string, string>(true);
        private static Dictionary<string, string> objectTypeToSqlType;

        static ObjectTypeConverter()
        {
            foreach (var item in types)
            {
                // Keyed by model type, so Convert(string) expects model names such as "View", not
                // codes such as "V".
                sqlTypeToObjectType.Add(item.Item2, item.Item1);
            }
            // Keyed by source code despite the field name, so Convert2Source expects a code like
            // "P" and throws KeyNotFoundException for a model name. ToDictionary would throw on a
            // duplicate code.
            objectTypeToSqlType = types.ToDictionary(x => x.Item1, x => x.Item2);
        }
        /// <summary>
        /// This method return all object type that is registered in a class
        /// </summary>
        public static IEnumerable<string> ObjectTypes()
        {
            // Distinct drops the repeated TableValuedFunction.
            return types.Select(t => t.Item2).Distinct();
        }
        /// <summary>
        /// This method return converted supported a type by part
        /// </summary>
        public static IEnumerable<string> Convert(IList<string> types)
        {
            List<string> value = new List<string>();

            foreach (var item in types)
            {
                var cTypes = Convert(item);
                foreach (var cItem in cTypes)
                {
                    value.Add(cItem);
                }
            }
            return value;
        }
        /// <summary>
        /// This method return SQL object type
        /// </summary>
        public static string Convert2Source(string type)
        {
            return objectTypeToSqlType[type];
        }
        /// <summary>
        /// A method to check a type: the type must be to supported a type to search
        /// </summary>
        private static ICollection<string> Convert(string typeDescription)
        {
            if (sqlTypeToObjectType.ContainsKey(typeDescription))
            {
                return sqlTypeToObjectType[typeDescription];
            }
            else
            {
                // Any unregistered type stops the whole conversion rather than being skipped.
                throw new Exception($"Invalid source type. Please use only the registered types in the class {typeof(ObjectTypeConverter).FullName}");
            }
        }


    }
}
