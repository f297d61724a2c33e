/*
 * Keeps the list of source-to-target column mappings for one import, together with the unmapped
 * target columns that UnmappedNotNullColumnList tracks. BuildMappings fills the list in one of two
 * ways: by matching source captions to target column names, or by pairing columns by position. If
 * ReadXml has already loaded mappings, BuildMappings only validates them against the current
 * target table. RemapColumn, ExtractRangeMappings, MoveTargetColumn and ValidateMappings go
 * through the private SetMapping, which retargets an existing mapping where it can, and
 * FillFromMappings then brings the unmapped list up to date. Two flags carry state between calls:
 * loadedFromXml, set by ReadXml and cleared by ValidateMappings and Reset, and validated, which
 * limits ValidateMappings to one run until ResetValidated.
 */
namespace DataImportWizards
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Globalization;
    using System.ComponentModel;
    
    using Devart.Shell;
    using Devart.SytaTor;
    using Devart.SytaTor.DataImport;
    using Devart.SytaTor.DbObjects;
    
    internal class ColumnMappingCollection : System.Collections.Generic.IReadOnlyCollection<Devart.SytaTor.DataImport.ColumnMapping>, System.Collections.Generic.IEnumerable<Devart.SytaTor.DataImport.ColumnMapping>, System.Collections.IEnumerable, System.ICloneable
    {
        private ImportSourceTable sourceTable;
        private List<ColumnMapping> mappings;

        public ColumnMappingCollection(ImportSourceTable import, ImportTargetTable table)
        {
            sourceTable = import;
            targetTable = table;
            // Version decides how ValidateMappings compares stored target names. Version 3 or
            // lower runs them through the name converter first, while 4, the value used for
            // mappings built here, treats them as already converted.
            Version = 4;
            unmappedColumns = new UnmappedNotNullColumnList();
            mappings = new List<ColumnMapping>();
        }

        public int Version { get; private set; }

        public bool IsLoadedFromXml()
        {
            return loadedFromXml;
        }

        private void SetLoadedFromXml(bool value)
        {
            loadedFromXml = value;
        }

        public bool HasKeyMapping()
        {
            // Returns false for an empty collection, and true as soon as any mapping is marked as
            // key.
            for (int i = 0; i < Count; i++)
            {
                if (mappings[i].IsKey)
                    return true;
            }
            return false;
        }

        public UnmappedNotNullColumnList GetUnmappedColumns()
        {
            return unmappedColumns;
        }

        public int Count
        {
            get { return mappings.Count; }
        }

        private ImportTargetTable targetTable;
        private UnmappedNotNullColumnList unmappedColumns;
        private bool validated;
        private bool loadedFromXml;

        /// <summary>
        /// Counts both lists, e.g. 3 mappings and 2 unmapped columns give 5.
        /// </summary>
        public int GetTotalMappingCount()
        {
            return mappings.Count + unmappedColumns.Count;
        }

        /// <summary>
        /// Returns the collection to its constructed state. Clearing loadedFromXml makes the next
        /// BuildMappings rebuild from the columns instead of validating.
        /// </summary>
        public void Reset()
        {
            mappings.Clear();
            unmappedColumns.Clear();
            Version = 4;
            SetLoadedFromXml(false);
            ResetValidated();
        }

        public void ResetValidated()
        {
            validated = false;
        }

        /// <summary>
        /// validated is always cleared, so mappings loaded from XML are checked again on the next
        /// BuildMappings; mappings built from columns are dropped entirely.
        /// </summary>
        public void ResetIfNotLoaded()
        {
            ResetValidated();

            if (!IsLoadedFromXml())
                Reset();
        }

        public void BuildMappings()
        {
            // Mappings read from XML are kept and only checked against the target table; the list
            // is not rebuilt.
            if (IsLoadedFromXml())
            {
                ValidateMappings();
                return;
            }

            mappings.Clear();
            // Name matching: each source column maps to the first target column whose Name equals
            // its Caption, ignoring case under the current culture. Source columns without a match
            // stay unmapped.
            if (sourceTable.GetAdapter().HasRealColumnNames)
            {
                for (int i = 0; i < sourceTable.Columns.Count; i++)
                {
                    SourceColumnInfo sourceColumn = sourceTable.Columns.GetColumn(i);
                    for (int j = 0; j < targetTable.Columns.Count; j++)
                    {
                        var targetColumn = (DbColumn)targetTable.Columns[j];
                        if (string.Compare(sourceColumn.Caption, targetColumn.Name, StringComparison.CurrentCultureIgnoreCase) == 0)
                        {
                            ColumnMapping mapping = CreateMapping(sourceColumn, targetColumn);
                            mapping.SourceColumnIndex = i;
                            mapping.TargetColumnIndex = j;
                            mappings.Add(mapping);
                            break;
                        }
                    }
                }
            }
            
            // Positional fallback when no name matched or the adapter lacks real names: column i
            // maps to column i up to the smaller count, so 5 source and 3 target columns give 0→0,
            // 1→1 and 2→2.
            if (Count == 0)
            {
                for (int i = 0; i < Math.Min(sourceTable.Columns.Count, targetTable.Columns.Count); i++)
                {
                    ColumnMapping mapping = CreateMapping(sourceTable.Columns.GetColumn(i), (DbColumn)targetTable.Columns[i]);
                    mapping.SourceColumnIndex = mapping.TargetColumnIndex = i;
                    mappings.Add(mapping);
                }
            }
            // The unmapped list is recomputed once the mappings are final.
            GetUnmappedColumns().FillFromMappings(targetTable, this);

            // Column names are made unique only when the target does not exist yet.
            if (targetTable.GetTargetExists() == false)
                targetTable.MakeColumnNamesUnique();
        }

        public bool ValidateMappings()
        {
            // Runs at most once until ResetValidated, and returns false without doing any work
            // when already validated or when no target table is set.
            if (validated || targetTable == null)
                return false;

            int mappingsCount = mappings.Count;
            // Walks backward so RemoveAt never shifts an item that has not been visited yet.
            for (int i = mappings.Count - 1; i >= 0; i--)
            {
                ColumnMapping mapping = mappings[i];
                // A mapping that points past the end of the current target columns is dropped.
                if (mapping.TargetColumnIndex >= targetTable.Columns.Count)
                {
                    mappings.RemoveAt(i);
                    continue;
                }

                // A mapping without a stored name is re-resolved by its indexes, and SetMapping
                // fills in the target column details.
                if (string.IsNullOrEmpty(mapping.TargetColumnName))
                {
                    SetMapping(mapping.SourceColumnIndex, mapping.TargetColumnIndex);
                    continue;
                }

                bool mapped = false;
                for (int j = 0; j < targetTable.Columns.Count; j++)
                {
                    string name;
                    // Stored names from version 3 or older are converted before comparison so both
                    // sides are in converted form. The match is ordinal and case-sensitive.
                    if (Version <= 3)
                        name = targetTable.GetNameConverter().Validate(mapping.TargetColumnName, ValidateOptions.QuotePlusDefaults);
                    else
                        name = mapping.TargetColumnName;
                    var columnName = targetTable.GetNameConverter().Validate(targetTable.Columns[j].Name, ValidateOptions.QuotePlusDefaults);
                    if (string.Equals(name, columnName, StringComparison.Ordinal))
                    {
                        // Clearing TargetColumn and moving the index to the name's current
                        // position makes SetMapping reload the column details from there. Mapped
                        // then requires both indexes to be set.
                        mapping.TargetColumn = null;
                        mapping.TargetColumnIndex = j;
                        SetMapping(mapping.SourceColumnIndex, mapping.TargetColumnIndex);
                        mapped = mapping.Mapped;
                        break;
                    }
                }

                // The mapping is removed if its name is missing from the target table, or if it is
                // left without both indexes.
                if (!mapped)
                    mappings.RemoveAt(i);
            }

            unmappedColumns.RefreshColumns(targetTable);

            // The flag is cleared after validation, so a later BuildMappings rebuilds from the
            // columns.
            SetLoadedFromXml(false);
            validated = true;
            // True only when the count changed, e.g. 5 loaded mappings with 2 dropped compare 5
            // against 3.
            return mappingsCount != mappings.Count;
        }

        public void RemapColumn(int sourceColumnIndex, int targetColumnIndex)
        {
            // A negative source index unmaps the target column. In either case the unmapped list
            // is refreshed.
            SetMapping(sourceColumnIndex, targetColumnIndex);
            unmappedColumns.FillFromMappings(targetTable, this);
        }

        public void ReplaceSourceColumn(ColumnMapping old, int newIndex)
        {
            // Copies the target-side settings onto a mapping for the new source column. old must
            // be in the list; otherwise IndexOf gives -1 and the indexer throws.
            var cmi = new ColumnMapping(sourceTable.Columns.GetColumn(newIndex)) {
                TargetColumn = old.TargetColumn, TargetColumnName = old.TargetColumnName, IsKey = old.IsKey,
                DefaultValue = old.DefaultValue, TargetColumnIndex = old.TargetColumnIndex, SourceColumnIndex = newIndex
            };

            // Replacing at the same index keeps the mapping order.
            int index = mappings.IndexOf(old);
            mappings[index] = cmi;
        }

        public IEnumerable<ColumnMapping> RemoveIncompatibleColumns(DmlType dmlType)
        {
            // The helper comes from the target provider's service container. Without a registered
            // IDmlObjectHelper, nothing is removed and an empty sequence is returned.
            var container = ServiceManager.GetContainer(targetTable.GetProvider());
            if (!container.IsRegistered<IDmlObjectHelper>())
                return Enumerable.Empty<ColumnMapping>();
            
            var helper = container.Resolve<IDmlObjectHelper>();
            var retVal = new List<ColumnMapping>();
            for (int i = mappings.Count - 1; i >= 0; i--)
            {
                ColumnMapping mapping = mappings[i];
                // Insert and Repopulate drop mappings whose target column cannot be inserted into.
                if (((dmlType == DmlType.Insert) || (dmlType == DmlType.Repopulate)) && (!helper.CanInsertInto(mapping.TargetColumn)))
                {
                    mappings.RemoveAt(i);
                    retVal.Add(mapping);
                    continue;
                }
                // Update and InsertOrUpdate drop non-key mappings whose target column cannot be
                // updated, and keep key mappings regardless. Other operation types remove nothing.
                if (((dmlType == DmlType.Update) || (dmlType == DmlType.InsertOrUpdate)) && (!mapping.IsKey) && (!helper.CanUpdateColumn(mapping.TargetColumn)))
                {
                    mappings.RemoveAt(i);
                    retVal.Add(mapping);
                }
            }
            // The unmapped list is refreshed only when something was removed. Because of the
            // backward walk, the returned list is in reverse collection order.
            if (retVal.Count > 0)
                unmappedColumns.FillFromMappings(targetTable, this);
            return retVal;
        }

        /// <summary>
        /// previousColumnRanges is indexed by source column index and must have an entry for every
        /// mapping's SourceColumnIndex.
        /// </summary>
        public IEnumerable<ColumnMapping> ExtractRangeMappings(Range sourceRange, List<Range> previousColumnRanges)
        {
            var retVal = new List<ColumnMapping>();
            for (int i = 0; i < mappings.Count; i++)
            {
                ColumnMapping mapping = mappings[i];
                Range previousSourceColumnRange = previousColumnRanges[mapping.SourceColumnIndex];
                int x0 = previousSourceColumnRange.X1;
                int width = previousSourceColumnRange.X2 - previousSourceColumnRange.X1;
                // A mapping is extracted when its source range has the same X1 and the same X2 -
                // X1 as sourceRange, e.g. X1 10 and X2 15 on both. i-- keeps the loop on the item
                // that moved into the freed slot.
                if (sourceRange.X1 == x0 && sourceRange.X2 - sourceRange.X1 == width)
                {
                    mappings.RemoveAt(i--);
                    retVal.Add(mapping);
                }
                else
                {
                    // Otherwise, every other source column whose previous range has the same X1
                    // and X2 - X1 is mapped to this mapping's target column.
                    for (int j = 0; j < previousColumnRanges.Count; j++)
                    {
                        previousSourceColumnRange = previousColumnRanges[j];
                        if (previousSourceColumnRange.X1 == x0 && previousSourceColumnRange.X2 - previousSourceColumnRange.X1 == width &&
                            mapping.SourceColumnIndex != j)
                            SetMapping(j, mapping.TargetColumnIndex);
                    }
                }

            }
            unmappedColumns.FillFromMappings(targetTable, this);
            return retVal;
        }

        /// <summary>
        /// Removes column mappings having source column indexes that are negative or not less than sourceColumnCount.
        /// </summary>
        public void RemoveOutOfRangeSources(int sourceColumnCount)
        {
            // Walking backward keeps RemoveAt from shifting items not yet visited.
            for (int i = mappings.Count - 1; i >= 0; i--)
            {
                ColumnMapping mapping = mappings[i];
                if (mapping.SourceColumnIndex < 0 || mapping.SourceColumnIndex >= sourceColumnCount)
                    mappings.RemoveAt(i);
            }
        }

        public void MoveTargetColumn(int oldIndex, int newIndex)
        {
            // Collects each affected mapping with its new target index; the changes are applied
            // only after every shift has been computed.
            var mappingChanges = new Dictionary<ColumnMapping, int>();
            // newIndex -1 deletes the target column. The table's own column list changes only when
            // the target table is modified; otherwise only mapping indexes move.
            if (newIndex == -1)
            {
                if (targetTable.IsModified())
                    targetTable.Columns.RemoveAt(oldIndex);
                RemoveByTargetIndex(oldIndex);
            }
            else
            {
                if (targetTable.IsModified())
                    targetTable.Columns.Move(oldIndex, newIndex);
                ColumnMapping columnMapping = FindByTargetIndex(oldIndex);
                if (columnMapping != null)
                    mappingChanges.Add(columnMapping, newIndex);
            }
            
            // For a deletion, newIndex becomes one past the highest mapped target index, so every
            // mapping above oldIndex shifts down. With mapped targets 0 to 4 and column 2 deleted,
            // newIndex is 5 and targets 3 and 4 become 2 and 3. With nothing mapped, newIndex
            // becomes int.MinValue + 1 and nothing shifts.
            if (newIndex < 0)
            {
                int maxColumnIndex = int.MinValue;
                foreach (ColumnMapping mapping in mappings)
                {
                    if (mapping.Mapped)
                        maxColumnIndex = Math.Max(mapping.TargetColumnIndex, maxColumnIndex);
                }

                newIndex = maxColumnIndex + 1;
            }

            // Moving up shifts mappings in [newIndex, oldIndex) by +1, e.g. moving 4 to 1 turns 1,
            // 2, 3 into 2, 3, 4. Neither range includes oldIndex, so the moved mapping enters the
            // dictionary only once.
            if (newIndex < oldIndex)
            {
                foreach (ColumnMapping mapping in mappings)
                {
                    if (mapping.Mapped && mapping.TargetColumnIndex >= newIndex && mapping.TargetColumnIndex < oldIndex)
                        mappingChanges.Add(mapping, mapping.TargetColumnIndex + 1);
                }
            }
            else
            {
                // Moving down shifts mappings in (oldIndex, newIndex] by -1, e.g. moving 1 to 3
                // turns 2 and 3 into 1 and 2.
                foreach (ColumnMapping mapping in mappings)
                {
                    if (mapping.Mapped && mapping.TargetColumnIndex > oldIndex && mapping.TargetColumnIndex <= newIndex)
                        mappingChanges.Add(mapping, mapping.TargetColumnIndex - 1);
                }
            }

            // All indexes are set before any SetMapping call, so its lookups see the final
            // positions. The cleared TargetColumn makes SetMapping reload the column at the new
            // index.
            foreach (KeyValuePair<ColumnMapping, int> kvp in mappingChanges)
            {
                kvp.Key.TargetColumn = null;
                kvp.Key.TargetColumnIndex = kvp.Value;
            }
            foreach (KeyValuePair<ColumnMapping, int> kvp in mappingChanges)
                SetMapping(kvp.Key.SourceColumnIndex, kvp.Value);
            unmappedColumns.FillFromMappings(targetTable, this);
        }

        /// <summary>
        /// Prefers the mapping whose source and target both match. Otherwise it returns the last
        /// mapping with that source index, or null if there is none.
        /// </summary>
        private ColumnMapping FindBySourceIndex(int sourceColumnIndex, int targetColumnIndex)
        {
            ColumnMapping otherMapping = null;
            foreach (ColumnMapping bindingItem in mappings)
            {
                if (bindingItem.SourceColumnIndex == sourceColumnIndex)
                {
                    otherMapping = bindingItem;
                    if (bindingItem.TargetColumnIndex == targetColumnIndex)
                        return bindingItem;
                }
            }
            return otherMapping;
        }

        /// <summary>
        /// Returns the first mapping with this target index, or null.
        /// </summary>
        public ColumnMapping FindByTargetIndex(int targetColumnIndex)
        {
            foreach (ColumnMapping mapping in mappings)
            {
                if (mapping.TargetColumnIndex == targetColumnIndex)
                    return mapping;
            }
            return null;
        }

        /// <summary>
        /// Removes only the first match; an absent index removes nothing.
        /// </summary>
        public void RemoveByTargetIndex(int targetColumnIndex)
        {
            for (int i = 0; i < Count; i++)
            {
                if (mappings[i].TargetColumnIndex == targetColumnIndex)
                {
                    mappings.RemoveAt(i);
                    break;
                }
            }
        }

        public void ReadXml(System.Xml.XmlTextReader reader, int version)
        {
            // Version is stored for the name comparison in ValidateMappings, and items are
            // appended to any mappings already in the list.
            Version = version;
            reader.Read();
            while (reader.Name == "ColumnMappingItem")
            {
                reader.Read();
                // Source columns start empty here. While the loaded flag is set,
                // SourceColumnCollection.LoadFromTable later fills in their caption and name.
                var mapping = new ColumnMapping(new SourceColumnInfo());
                // Elements must come in the order WriteXml writes them. Indexes parse with the
                // invariant culture, and malformed values throw FormatException.
                mapping.TargetColumnIndex = int.Parse(reader.ReadMappingElementPart(), CultureInfo.InvariantCulture);
                mapping.SourceColumnIndex = int.Parse(reader.ReadMappingElementPart(), CultureInfo.InvariantCulture);
                mapping.TargetColumnName = reader.ReadMappingElementPart();
                mapping.IsKey = bool.Parse(reader.ReadMappingElementPart());
                mapping.SourceColumn.NullValue = reader.ReadMappingElementPart();
                mapping.DefaultValue = reader.ReadMappingElementPart();
                mapping.SourceColumn.LeftQuoteString = reader.ReadMappingElementPart();
                mapping.SourceColumn.RightQuoteString = reader.ReadMappingElementPart();
                mapping.SourceColumn.DateTimeFormat = reader.ReadMappingElementPart();
                reader.Read();
                mappings.Add(mapping);
            }
            reader.Read();

            // The UnmappedColumns section is optional, matching WriteXml, which skips it when the
            // list is empty.
            if (reader.Name == "UnmappedColumns")
            {
                reader.Read();
                unmappedColumns.ReadFromXml(reader, version);
                reader.Read();
            }

            // The source column list is rebuilt from the mappings, and the flag makes the next
            // BuildMappings validate instead of rebuild.
            sourceTable.Columns.LoadFromMappings();
            SetLoadedFromXml(true);
        }

        public void WriteXml(System.Xml.XmlTextWriter writer)
        {
            // With no mappings nothing is written, not even the unmapped columns.
            if (mappings.Count == 0)
                return;

            writer.WriteStartElement("ColumnMappings");
            foreach (ColumnMapping mapping in mappings)
            {
                writer.WriteStartElement("ColumnMappingItem");
                writer.WriteStartElement("TargetColumnIndex");
                writer.WriteValue(mapping.TargetColumnIndex);
                writer.WriteEndElement();
                writer.WriteStartElement("SourceColumnIndex");
                writer.WriteValue(mapping.SourceColumnIndex);
                writer.WriteEndElement();
                writer.WriteStartElement("TargetColumnName");
                writer.WriteValue(mapping.TargetColumnName);
                writer.WriteEndElement();
                writer.WriteStartElement("IsKey");
                writer.WriteValue(mapping.IsKey);
                writer.WriteEndElement();
                writer.WriteStartElement("NullValue");
                writer.WriteValue(mapping.SourceColumn.NullValue);
                writer.WriteEndElement();
                writer.WriteStartElement("DefaultValue");
                writer.WriteValue(mapping.DefaultValue);
                writer.WriteEndElement();
                writer.WriteStartElement("LeftQuoteString");
                writer.WriteValue(mapping.SourceColumn.LeftQuoteString);
                writer.WriteEndElement();
                writer.WriteStartElement("RightQuoteString");
                writer.WriteValue(mapping.SourceColumn.RightQuoteString);
                writer.WriteEndElement();
                writer.WriteStartElement("DateTimeFormat");
                writer.WriteValue(mapping.SourceColumn.DateTimeFormat);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            writer.WriteEndElement();

            if (unmappedColumns.Count == 0)
                return;

            writer.WriteStartElement("UnmappedColumns");
            foreach (UnmappedNotNullTargetColumn column in unmappedColumns)
            {
                writer.WriteStartElement("UnmappedColumn");
                writer.WriteStartElement("ColumnName");
                writer.WriteValue(column.ColumnName);
                writer.WriteEndElement();
                writer.WriteStartElement("DefaultValue");
                writer.WriteValue(column.DefaultValue);
                writer.WriteEndElement();
                writer.WriteStartElement("DateTimeFormat");
                writer.WriteValue(column.DateTimeFormat);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        private void SetMapping(int sourceColumnIndex, int targetColumnIndex)
        {
            // A negative source index unmaps the target instead of mapping it.
            if (sourceColumnIndex < 0)
            {
                RemoveByTargetIndex(targetColumnIndex);
                return;
            }

            // When no mapping uses the target yet, either a new mapping is added or the source's
            // existing mapping is moved to the target. The default value is taken from the column
            // only when empty, and IsKey is only ever set to true on this path.
            ColumnMapping otherTargetMapping = FindByTargetIndex(targetColumnIndex);
            if (otherTargetMapping == null)
            {
                ColumnMapping otherSourceMapping = FindBySourceIndex(sourceColumnIndex, targetColumnIndex);
                var targetColumn = (DbColumn)targetTable.Columns[targetColumnIndex];
                if (otherSourceMapping == null)
                {
                    ColumnMapping mapping = CreateMapping(sourceTable.Columns.GetColumn(sourceColumnIndex), targetColumn);
                    mapping.SourceColumnIndex = sourceColumnIndex;
                    mapping.TargetColumnIndex = targetColumnIndex;
                    mappings.Add(mapping);
                    return;
                }

                otherSourceMapping.TargetColumn = targetColumn;
                otherSourceMapping.TargetColumnName = targetTable.GetNameConverter().Validate(targetColumn.Name, ValidateOptions.QuotePlusDefaults);
                if (string.IsNullOrEmpty(otherSourceMapping.DefaultValue))
                    otherSourceMapping.DefaultValue = targetColumn.DefaultValue;
                if (targetColumn.IsPrimary)
                    otherSourceMapping.IsKey = targetColumn.IsPrimary;
                otherSourceMapping.TargetColumnIndex = targetColumnIndex;
                return;
            }

            // When the target is already taken and the source has a different mapping, the
            // target's current mapping is removed and its target settings move onto the source's
            // mapping. E.g. with src0→tgt0 and src1→tgt1, SetMapping(1, 0) leaves src1→tgt0 and
            // target 1 unmapped.
            ColumnMapping sourceTargetlMapping = FindBySourceIndex(sourceColumnIndex, targetColumnIndex);
            if (sourceTargetlMapping != null && sourceTargetlMapping != otherTargetMapping)
                RemoveByTargetIndex(targetColumnIndex);

            // Missing target details, as left after ValidateMappings or MoveTargetColumn clear
            // them, are reloaded from the column at the mapping's index.
            if (otherTargetMapping.TargetColumn == null)
            {
                var targetColumn = (DbColumn) targetTable.Columns[otherTargetMapping.TargetColumnIndex];
                otherTargetMapping.TargetColumn = targetColumn;
                otherTargetMapping.TargetColumnName = targetTable.GetNameConverter().Validate(targetColumn.Name, ValidateOptions.QuotePlusDefaults);
                if (targetColumn.IsPrimary)
                    otherTargetMapping.IsKey = targetColumn.IsPrimary;
                if (string.IsNullOrEmpty(otherTargetMapping.DefaultValue))
                    otherTargetMapping.DefaultValue = targetColumn.DefaultValue;
            }

            // With no mapping for this source, a new mapping takes the target settings and
            // replaces the target's old mapping at the same list position.
            if (sourceTargetlMapping == null)
            {
                var cmi = new ColumnMapping(sourceTable.Columns.GetColumn(sourceColumnIndex));
                cmi.TargetColumn = otherTargetMapping.TargetColumn;
                cmi.TargetColumnName = otherTargetMapping.TargetColumnName;
                cmi.IsKey = otherTargetMapping.IsKey;
                cmi.DefaultValue = otherTargetMapping.DefaultValue;
                cmi.TargetColumnIndex = targetColumnIndex;
                cmi.SourceColumnIndex = sourceColumnIndex;

                int index = mappings.IndexOf(otherTargetMapping);
                mappings.RemoveAt(index);
                mappings.Insert(index, cmi);
                return;
            }

            // This path also covers a source already mapped to this target, where it only
            // refreshes that same mapping.
            sourceTargetlMapping.TargetColumn = otherTargetMapping.TargetColumn;
            sourceTargetlMapping.TargetColumnName = otherTargetMapping.TargetColumnName;
            sourceTargetlMapping.IsKey = otherTargetMapping.IsKey;
            sourceTargetlMapping.DefaultValue = otherTargetMapping.DefaultValue;
            sourceTargetlMapping.TargetColumnIndex = targetColumnIndex;
        }

        /// <summary>
        /// The target name goes through the name converter, and IsKey follows the primary-key flag;
        /// DefaultValue stays empty.
        /// </summary>
        private ColumnMapping CreateMapping(SourceColumnInfo sourceColumnInfo, DbColumn targetColumn)
        {
            return new ColumnMapping(sourceColumnInfo) {
                TargetColumn = targetColumn, TargetColumnName = targetTable.GetNameConverter().Validate(targetColumn.Name, ValidateOptions.QuotePlusDefaults), IsKey = targetColumn.IsPrimary
            };
        }

        /// <summary>
        /// The clone shares the source and target tables, clones each mapping and the unmapped
        /// list, and starts with validated and loadedFromXml both false.
        /// </summary>
        public object Clone()
        {
            var clone = new ColumnMappingCollection(sourceTable, targetTable) {
                Version = Version
            };
            for (int i = 0; i < mappings.Count; i++)
                clone.mappings.Add((ColumnMapping)mappings[i].Clone());

            clone.unmappedColumns = (UnmappedNotNullColumnList)unmappedColumns.Clone();
            return clone; 
        }

        /// <summary>
        /// Returns the list's own enumerator, so changing the collection during enumeration throws
        /// InvalidOperationException.
        /// </summary>
        public IEnumerator<ColumnMapping> GetEnumerator()
        {
            return mappings.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return mappings.GetEnumerator();
        }
    }
}
