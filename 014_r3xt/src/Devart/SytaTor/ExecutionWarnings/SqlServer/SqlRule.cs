namespace Devart.SytaTor.ExecutionWarnings.SqlServer
{
    using System;
    using Common.SqlServer;
    using Devart.SytaTor.ExecutionListener.ExecutionWarnings;
    using Devart.SytaTor.ExecutionListener.Interfaces;
    using Devart.Shell;
    using Microsoft.SqlServer.Management.SqlParser.SqlCodeDom;

    /// <summary>
    /// Base class for diagnostic rules that work with statements.
    /// </summary>
    internal class SqlRule : BaseRule, ISqlCodeObjectVisitor, ISqlStatementVisitor
    {
        /// <summary>
        /// Holds the converter behind Lazy&lt;T&gt; so the container lookup runs only when a
        /// derived rule first reads NameConverter. Rules that never need name conversion never
        /// touch the provider's container. Lazy&lt;T&gt; built from a factory alone runs that
        /// factory at most once, even under concurrent access, and keeps the result for the life of
        /// this rule instance. If the factory throws, Lazy&lt;T&gt; caches that exception and
        /// rethrows it on every later read of NameConverter, so one failed lookup makes the
        /// converter unusable for this instance.
        /// </summary>
        private readonly Lazy<ISchemaObjectNameConverter> _converter;

        /// <summary>
        /// Every Visit overload in this class is an empty virtual method, so a derived rule
        /// overrides only the statement and code-object types it cares about and silently ignores
        /// the rest. The context is handed to the base class, and NameConverterFactory reads the
        /// provider id through the inherited Context property.
        /// </summary>
        public SqlRule(IParsingContext context)
            : base(context)
        {
            // Only the factory delegate is stored here; nothing is resolved during construction.
            // Context.ProviderId is therefore read on the first access to NameConverter, not when
            // the rule is built, so the provider in effect at that moment decides which converter
            // is returned.
            _converter = new Lazy<ISchemaObjectNameConverter>(NameConverterFactory);
        }

        /// <summary>
        /// Gets a name converter for the provider.
        /// </summary>
        protected ISchemaObjectNameConverter NameConverter => _converter.Value;

        #region Не реализовано в ISqlCodeObjectVisitor

        /// <summary>
        /// Visits a SqlAllAnyComparisonBooleanExpression.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlAllAnyComparisonBooleanExpression codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlAllowRowLocksIndexOption.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlAllowRowLocksIndexOption codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlAtTimeZoneExpression.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlAtTimeZoneExpression codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlBetweenBooleanExpression.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlBetweenBooleanExpression codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlBinaryFilterExpression.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlBinaryFilterExpression codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlBinaryScalarExpression.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlBinaryScalarExpression codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlBooleanFilterExpression.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlBooleanFilterExpression codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlCastExpression.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlCastExpression codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlCheckConstraint.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlCheckConstraint codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlClrClassSpecifier.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlClrClassSpecifier codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlClrMethodSpecifier.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlClrMethodSpecifier codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlCollation.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlCollation codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlDefaultConstraint.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlDefaultConstraint codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlColumnIdentity.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlColumnIdentity codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlCommonTableExpression.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlCommonTableExpression codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlCompressionPartitionRange.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlCompressionPartitionRange codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlConditionClause.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlConditionClause codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlConvertExpression.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlConvertExpression codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlCubeGroupByItem.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlCubeGroupByItem codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlCursorVariableAssignment.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlCursorVariableAssignment codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlDataCompressionIndexOption.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlDataCompressionIndexOption codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlDataTypeSpecification.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlDataTypeSpecification codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlDefaultValuesInsertMergeActionSource.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlDefaultValuesInsertMergeActionSource codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlDeleteMergeAction.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlDeleteMergeAction codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlDerivedTableExpression.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlDerivedTableExpression codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlDmlTriggerDefinition.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlDmlTriggerDefinition codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlExecuteArgument.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlExecuteArgument codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlExistsBooleanExpression.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlExistsBooleanExpression codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlFilterClause.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlFilterClause codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlForeignKeyConstraint.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlForeignKeyConstraint codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlForXmlClause.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlForXmlClause codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlForXmlExplicitClause.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlForXmlExplicitClause codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlForXmlRawClause.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlForXmlRawClause codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlFullTextBooleanExpression.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlFullTextBooleanExpression codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlFunctionDefinition.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlFunctionDefinition codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlGrandTotalGroupByItem.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlGrandTotalGroupByItem codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlGroupByClause.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlGroupByClause codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlGroupingSetItemsCollection.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlGroupingSetItemsCollection codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlIdentifier.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlIdentifier codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlIgnoreDupKeyIndexOption.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlIgnoreDupKeyIndexOption codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlInBooleanExpressionCollectionValue.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlInBooleanExpressionCollectionValue codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlIndexedColumn.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlIndexedColumn codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlIndexOption.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlIndexOption codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlInlineFunctionBodyDefinition.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlInlineFunctionBodyDefinition codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlInlineTableVariableDeclaration.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlInlineTableVariableDeclaration codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlInsertSpecification.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlInsertSpecification codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlIsNullBooleanExpression.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlIsNullBooleanExpression codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlLikeBooleanExpression.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlLikeBooleanExpression codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlLoginPassword.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlLoginPassword codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlMergeActionClause.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlMergeActionClause codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlInsertSource.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlInsertSource codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlModuleEncryptionOption.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlModuleEncryptionOption codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlModuleNativeCompilationOption.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlModuleNativeCompilationOption codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlModuleRecompileOption.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlModuleRecompileOption codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlModuleSchemaBindingOption.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlModuleSchemaBindingOption codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlMultistatementFunctionBodyDefinition.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlMultistatementFunctionBodyDefinition codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlNotBooleanExpression.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlNotBooleanExpression codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlScalarExpression.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlScalarExpression codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlObjectIdentifier.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlObjectIdentifier codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlOnlineIndexOption.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlOnlineIndexOption codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlBucketCountIndexOption.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlBucketCountIndexOption codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlMaxDurationIndexOption.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlMaxDurationIndexOption codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlOrderByClause.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlOrderByClause codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlOutputClause.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlOutputClause codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlPadIndexOption.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlPadIndexOption codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlPivotClause.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlPivotClause codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlPrimaryKeyConstraint.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlPrimaryKeyConstraint codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlProcedureDefinition.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlProcedureDefinition codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlQuerySpecification.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlQuerySpecification codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlRollupGroupByItem.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlRollupGroupByItem codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlScalarClrFunctionDefinition.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlScalarClrFunctionDefinition codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlScalarRefExpression.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlScalarRefExpression codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlScalarSubQueryExpression.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlScalarSubQueryExpression codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlScalarVariableRefExpression.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlScalarVariableRefExpression codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlSearchedCaseExpression.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlSearchedCaseExpression codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlSelectClause.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlSelectClause codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlSelectScalarExpression.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlSelectScalarExpression codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlSelectSpecificationInsertSource.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlSelectSpecificationInsertSource codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlSelectVariableAssignmentExpression.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlSelectVariableAssignmentExpression codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlSimpleCaseExpression.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlSimpleCaseExpression codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlSimpleOrderByClause.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlSimpleOrderByClause codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlSimpleWhenClause.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlSimpleWhenClause codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlSortedDataReorgIndexOption.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlSortedDataReorgIndexOption codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlStatisticsIncrementalIndexOption.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlStatisticsIncrementalIndexOption codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlStatisticsOnlyIndexOption.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlStatisticsOnlyIndexOption codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlTableConstructorExpression.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlTableConstructorExpression codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlTableDefinition.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlTableDefinition codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlTableHint.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlTableHint codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlTableValuedFunctionRefExpression.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlTableValuedFunctionRefExpression codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlTableUdtInstanceMethodExpression.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlTableUdtInstanceMethodExpression codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlTemporalPeriodDefinition.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlTemporalPeriodDefinition codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlTriggerAction.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlTriggerAction codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlTriggerEvent.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlTriggerEvent codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlUdtInstanceMethodExpression.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlUdtInstanceMethodExpression codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlUdtStaticMethodExpression.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlUdtStaticMethodExpression codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlUniqueConstraint.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlUniqueConstraint codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlUnpivotTableExpression.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlUnpivotTableExpression codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlUpdateBooleanExpression.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlUpdateBooleanExpression codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlUpdateSpecification.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlUpdateSpecification codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlValuesInsertMergeActionSource.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlValuesInsertMergeActionSource codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlVariableDeclaration.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlVariableDeclaration codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlWhereClause.
        /// </summary>
        /// <param name="codeObject">The code object.</param>
        public virtual void Visit(SqlWhereClause codeObject)
        {
        }

        #endregion

        #region Не реализовано в ISqlStatementVisitor

        /// <summary>
        /// Visits a SqlAlterFunctionStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlAlterFunctionStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlAlterProcedureStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlAlterProcedureStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlAlterViewStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlAlterViewStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlBackupDatabaseStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlBackupDatabaseStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlBackupMasterKeyStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlBackupMasterKeyStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlBackupTableStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlBackupTableStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlCommentStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlCommentStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlContinueStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlContinueStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlCreateIndexStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlCreateIndexStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlCreateLoginFromCertificateStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlCreateLoginFromCertificateStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlCreateLoginWithPasswordStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlCreateLoginWithPasswordStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlCreateRoleStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlCreateRoleStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlCreateSynonymStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlCreateSynonymStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlCreateTriggerStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlCreateTriggerStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlCreateUserDefinedTableTypeStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlCreateUserDefinedTableTypeStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlCreateUserFromAsymKeyStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlCreateUserFromAsymKeyStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlCreateUserWithImplicitAuthenticationStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlCreateUserWithImplicitAuthenticationStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlCreateUserFromExternalProviderStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlCreateUserFromExternalProviderStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlCreateUserWithoutLoginStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlCreateUserWithoutLoginStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlCursorDeclareStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlCursorDeclareStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlDeleteStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlDeleteStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlDropAggregateStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlDropAggregateStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlDropDefaultStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlDropDefaultStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlDropLoginStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlDropLoginStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlDropRuleStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlDropRuleStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlDropSecurityPolicyStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlDropSecurityPolicyStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlDropSynonymStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlDropSynonymStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlDropTriggerStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlDropTriggerStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlDropUserStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlDropUserStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlExecuteModuleStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlExecuteModuleStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlGrantStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlGrantStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlInlineTableVariableDeclareStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlInlineTableVariableDeclareStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlMergeStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlMergeStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlRestoreDatabaseStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlRestoreDatabaseStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlRestoreLogStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlRestoreLogStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlRestoreServiceMasterKeyStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlRestoreServiceMasterKeyStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlReturnStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlReturnStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlSelectStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlSelectStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlSetStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlSetStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlUpdateStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlUpdateStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlVariableDeclareStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlVariableDeclareStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlWhileStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlWhileStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlUseStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlUseStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlTryCatchStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlTryCatchStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlSetAssignmentStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlSetAssignmentStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlRevokeStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlRevokeStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlRestoreTableStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlRestoreTableStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlRestoreMasterKeyStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlRestoreMasterKeyStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlRestoreInformationStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlRestoreInformationStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlInsertStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlInsertStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlIfElseStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlIfElseStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlExecuteStringStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlExecuteStringStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlDropViewStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlDropViewStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlDropTypeStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlDropTypeStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlDropTableStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlDropTableStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlDropSequenceStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlDropSequenceStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlDropSchemaStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlDropSchemaStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlDropProcedureStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlDropProcedureStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlDropFunctionStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlDropFunctionStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlDropDatabaseStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlDropDatabaseStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlDenyStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlDenyStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlDBCCStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlDBCCStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlCreateViewStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlCreateViewStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlCreateUserStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlCreateUserStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlCreateUserFromLoginStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlCreateUserFromLoginStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlCreateUserFromCertificateStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlCreateUserFromCertificateStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlCreateUserDefinedTypeStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlCreateUserDefinedTypeStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlCreateUserDefinedDataTypeStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlCreateUserDefinedDataTypeStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlCreateTableStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlCreateTableStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlCreateSchemaStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlCreateSchemaStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlCreateProcedureStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlCreateProcedureStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlCreateLoginFromWindowsStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlCreateLoginFromWindowsStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlCreateLoginFromAsymKeyStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlCreateLoginFromAsymKeyStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlCreateFunctionStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlCreateFunctionStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlCompoundStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlCompoundStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlBreakStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlBreakStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlBackupServiceMasterKeyStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlBackupServiceMasterKeyStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlBackupLogStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlBackupLogStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlBackupCertificateStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlBackupCertificateStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlAlterTriggerStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlAlterTriggerStatement statement)
        {
        }

        /// <summary>
        /// Visits a SqlAlterLoginStatement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public virtual void Visit(SqlAlterLoginStatement statement)
        {
        }

        #endregion
        
        /// <summary>
        /// Visits a SqlXmlNamespacesDeclaration.
        /// </summary>
        /// <param name="codeObject">The XML namespaces declaration.</param>
        public virtual void Visit(SqlXmlNamespacesDeclaration codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlViewDefinition.
        /// </summary>
        /// <param name="codeObject">The view definition.</param>
        public virtual void Visit(SqlViewDefinition codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlVariableColumnAssignment.
        /// </summary>
        /// <param name="codeObject">The variable column assignment.</param>
        public virtual void Visit(SqlVariableColumnAssignment codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlUserDefinedScalarFunctionCallExpression.
        /// </summary>
        /// <param name="codeObject">The user-defined scalar function call expression.</param>
        public virtual void Visit(SqlUserDefinedScalarFunctionCallExpression codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlUpdateMergeAction.
        /// </summary>
        /// <param name="codeObject">The update merge action.</param>
        public virtual void Visit(SqlUpdateMergeAction codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlUnqualifiedJoinTableExpression.
        /// </summary>
        /// <param name="codeObject">The unqualified join table expression.</param>
        public virtual void Visit(SqlUnqualifiedJoinTableExpression codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlUnpivotClause.
        /// </summary>
        /// <param name="codeObject">The unpivot clause.</param>
        public virtual void Visit(SqlUnpivotClause codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlUnaryScalarExpression.
        /// </summary>
        /// <param name="codeObject">The unary scalar expression.</param>
        public virtual void Visit(SqlUnaryScalarExpression codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlUdtStaticDataMemberExpression.
        /// </summary>
        /// <param name="codeObject">The user-defined type static data member expression.</param>
        public virtual void Visit(SqlUdtStaticDataMemberExpression codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlUdtInstanceDataMemberExpression.
        /// </summary>
        /// <param name="codeObject">The user-defined type instance data member expression.</param>
        public virtual void Visit(SqlUdtInstanceDataMemberExpression codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlTriggerDefinition.
        /// </summary>
        /// <param name="codeObject">The trigger definition.</param>
        public virtual void Visit(SqlTriggerDefinition codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlTopSpecification.
        /// </summary>
        /// <param name="codeObject">The top specification.</param>
        public virtual void Visit(SqlTopSpecification codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlTargetTableExpression.
        /// </summary>
        /// <param name="codeObject">The target table expression.</param>
        public virtual void Visit(SqlTargetTableExpression codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlTableVariableRefExpression.
        /// </summary>
        /// <param name="codeObject">The table variable reference expression.</param>
        public virtual void Visit(SqlTableVariableRefExpression codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlTableRefExpression.
        /// </summary>
        /// <param name="codeObject">The table reference expression.</param>
        public virtual void Visit(SqlTableRefExpression codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlTableFunctionReturnType.
        /// </summary>
        /// <param name="codeObject">The table function return type.</param>
        public virtual void Visit(SqlTableFunctionReturnType codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlTableConstructorInsertSource.
        /// </summary>
        /// <param name="codeObject">The table constructor insert source.</param>
        public virtual void Visit(SqlTableConstructorInsertSource codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlTableClrFunctionDefinition.
        /// </summary>
        /// <param name="codeObject">The CLR table function definition.</param>
        public virtual void Visit(SqlTableClrFunctionDefinition codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlStatisticsNoRecomputeIndexOption.
        /// </summary>
        /// <param name="codeObject">The statistics no recompute index option.</param>
        public virtual void Visit(SqlStatisticsNoRecomputeIndexOption codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlSortInTempDbIndexOption.
        /// </summary>
        /// <param name="codeObject">The sort in tempDB index option.</param>
        public virtual void Visit(SqlSortInTempDbIndexOption codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlSortedDataIndexOption.
        /// </summary>
        /// <param name="codeObject">The sorted data index option.</param>
        public virtual void Visit(SqlSortedDataIndexOption codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlSimpleOrderByItem.
        /// </summary>
        /// <param name="codeObject">The simple order by item.</param>
        public virtual void Visit(SqlSimpleOrderByItem codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlSimpleGroupByItem.
        /// </summary>
        /// <param name="codeObject">The simple group by item.</param>
        public virtual void Visit(SqlSimpleGroupByItem codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlSetClause.
        /// </summary>
        /// <param name="codeObject">The set clause.</param>
        public virtual void Visit(SqlSetClause codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlSelectStarExpression.
        /// </summary>
        /// <param name="codeObject">The select star expression.</param>
        public virtual void Visit(SqlSelectStarExpression codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlSelectSpecification.
        /// </summary>
        /// <param name="codeObject">The select specification.</param>
        public virtual void Visit(SqlSelectSpecification codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlSelectIntoClause.
        /// </summary>
        /// <param name="codeObject">The select into clause.</param>
        public virtual void Visit(SqlSelectIntoClause codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlSearchedWhenClause.
        /// </summary>
        /// <param name="codeObject">The searched when clause.</param>
        public virtual void Visit(SqlSearchedWhenClause codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlScript.
        /// </summary>
        /// <param name="codeObject">The script.</param>
        public virtual void Visit(SqlScript codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlScalarVariableAssignment.
        /// </summary>
        /// <param name="codeObject">The scalar variable assignment.</param>
        public virtual void Visit(SqlScalarVariableAssignment codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlScalarRelationalFunctionDefinition.
        /// </summary>
        /// <param name="codeObject">The scalar relational function definition.</param>
        public virtual void Visit(SqlScalarRelationalFunctionDefinition codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlScalarFunctionReturnType.
        /// </summary>
        /// <param name="codeObject">The scalar function return type.</param>
        public virtual void Visit(SqlScalarFunctionReturnType codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlRowConstructorExpression.
        /// </summary>
        /// <param name="codeObject">The row constructor expression.</param>
        public virtual void Visit(SqlRowConstructorExpression codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlQueryWithClause.
        /// </summary>
        /// <param name="codeObject">The query with clause.</param>
        public virtual void Visit(SqlQueryWithClause codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlQualifiedJoinTableExpression.
        /// </summary>
        /// <param name="codeObject">The qualified join table expression.</param>
        public virtual void Visit(SqlQualifiedJoinTableExpression codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlStorageSpecification.
        /// </summary>
        /// <param name="codeObject">The storage specification.</param>
        public virtual void Visit(SqlStorageSpecification codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlPivotTableExpression.
        /// </summary>
        /// <param name="codeObject">The pivot table expression.</param>
        public virtual void Visit(SqlPivotTableExpression codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlParameterDeclaration.
        /// </summary>
        /// <param name="codeObject">The parameter declaration.</param>
        public virtual void Visit(SqlParameterDeclaration codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlOutputIntoClause.
        /// </summary>
        /// <param name="codeObject">The output into clause.</param>
        public virtual void Visit(SqlOutputIntoClause codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlOrderByItem.
        /// </summary>
        /// <param name="codeObject">The order by item.</param>
        public virtual void Visit(SqlOrderByItem codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlOffsetFetchClause.
        /// </summary>
        /// <param name="codeObject">The offset fetch clause.</param>
        public virtual void Visit(SqlOffsetFetchClause codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlCompressionDelayIndexOption.
        /// </summary>
        /// <param name="codeObject">The compression delay index option.</param>
        public virtual void Visit(SqlCompressionDelayIndexOption codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlResumableIndexOption.
        /// </summary>
        /// <param name="codeObject">The resumable index option.</param>
        public virtual void Visit(SqlResumableIndexOption codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlObjectReference.
        /// </summary>
        /// <param name="codeObject">The object reference.</param>
        public virtual void Visit(SqlObjectReference codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlTableExpression.
        /// </summary>
        /// <param name="codeObject">The table expression.</param>
        public virtual void Visit(SqlTableExpression codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlQueryExpression.
        /// </summary>
        /// <param name="codeObject">The query expression.</param>
        public virtual void Visit(SqlQueryExpression codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlMultistatementTableRelationalFunctionDefinition.
        /// </summary>
        /// <param name="codeObject">The multistatement table valued function definition.</param>
        public virtual void Visit(SqlMultistatementTableRelationalFunctionDefinition codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlModuleViewMetadataOption.
        /// </summary>
        /// <param name="codeObject">The module view metadata option.</param>
        public virtual void Visit(SqlModuleViewMetadataOption codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlModuleReturnsNullOnNullInputOption.
        /// </summary>
        /// <param name="codeObject">The module returns null on null input option.</param>
        public virtual void Visit(SqlModuleReturnsNullOnNullInputOption codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlModuleOption.
        /// </summary>
        /// <param name="codeObject">The module option.</param>
        public virtual void Visit(SqlModuleOption codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlModuleExecuteAsOption.
        /// </summary>
        /// <param name="codeObject">The module execute as option.</param>
        public virtual void Visit(SqlModuleExecuteAsOption codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlModuleCalledOnNullInputOption.
        /// </summary>
        /// <param name="codeObject">The module called on null input option.</param>
        public virtual void Visit(SqlModuleCalledOnNullInputOption codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlMergeSpecification.
        /// </summary>
        /// <param name="codeObject">The merge specification.</param>
        public virtual void Visit(SqlMergeSpecification codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlMaxDegreeOfParallelismIndexOption.
        /// </summary>
        /// <param name="codeObject">The max degree of parallelism index option.</param>
        public virtual void Visit(SqlMaxDegreeOfParallelismIndexOption codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlLiteralExpression.
        /// </summary>
        /// <param name="codeObject">The literal expression.</param>
        public virtual void Visit(SqlLiteralExpression codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlLargeDataStorageInformation.
        /// </summary>
        /// <param name="codeObject">The large data storage information.</param>
        public virtual void Visit(SqlLargeDataStorageInformation codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlIntoClause.
        /// </summary>
        /// <param name="codeObject">The into clause.</param>
        public virtual void Visit(SqlIntoClause codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlInsertMergeAction.
        /// </summary>
        /// <param name="codeObject">The insert merge action.</param>
        public virtual void Visit(SqlInsertMergeAction codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlInlineTableRelationalFunctionDefinition.
        /// </summary>
        /// <param name="codeObject">The inline table relational function definition.</param>
        public virtual void Visit(SqlInlineTableRelationalFunctionDefinition codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlInlineIndexConstraint.
        /// </summary>
        /// <param name="codeObject">The inline index constraint.</param>
        public virtual void Visit(SqlInlineIndexConstraint codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlIndexHint.
        /// </summary>
        /// <param name="codeObject">The index hint.</param>
        public virtual void Visit(SqlIndexHint codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlInBooleanExpressionQueryValue.
        /// </summary>
        /// <param name="codeObject">The in expression query value.</param>
        public virtual void Visit(SqlInBooleanExpressionQueryValue codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlInBooleanExpression.
        /// </summary>
        /// <param name="codeObject">The in expression.</param>
        public virtual void Visit(SqlInBooleanExpression codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlIdentityFunctionCallExpression.
        /// </summary>
        /// <param name="codeObject">The identity function call expression.</param>
        public virtual void Visit(SqlIdentityFunctionCallExpression codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlHavingClause.
        /// </summary>
        /// <param name="codeObject">The having clause.</param>
        public virtual void Visit(SqlHavingClause codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlGroupBySets.
        /// </summary>
        /// <param name="codeObject">The group by sets.</param>
        public virtual void Visit(SqlGroupBySets codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlGrandTotalGroupingSet.
        /// </summary>
        /// <param name="codeObject">The grand total grouping set.</param>
        public virtual void Visit(SqlGrandTotalGroupingSet codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlGlobalScalarVariableRefExpression.
        /// </summary>
        /// <param name="codeObject">The global scalar variable reference expression.</param>
        public virtual void Visit(SqlGlobalScalarVariableRefExpression codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlFullTextColumn.
        /// </summary>
        /// <param name="codeObject">The full text column.</param>
        public virtual void Visit(SqlFullTextColumn codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlFromClause.
        /// </summary>
        /// <param name="codeObject">The from clause.</param>
        public virtual void Visit(SqlFromClause codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlForXmlPathClause.
        /// </summary>
        /// <param name="codeObject">The xml path clause.</param>
        public virtual void Visit(SqlForXmlPathClause codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlForXmlDirective.
        /// </summary>
        /// <param name="codeObject">The xml element directive.</param>
        public virtual void Visit(SqlForXmlDirective codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlForXmlAutoClause.
        /// </summary>
        /// <param name="codeObject">The xml auto clause.</param>
        public virtual void Visit(SqlForXmlAutoClause codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlForBrowseClause.
        /// </summary>
        /// <param name="codeObject">The for browse clause.</param>
        public virtual void Visit(SqlForBrowseClause codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlFillFactorIndexOption.
        /// </summary>
        /// <param name="codeObject">The fill factor index option.</param>
        public virtual void Visit(SqlFillFactorIndexOption codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlExecuteAsClause.
        /// </summary>
        /// <param name="codeObject">The execute as clause.</param>
        public virtual void Visit(SqlExecuteAsClause codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlDropExistingIndexOption.
        /// </summary>
        /// <param name="codeObject">The drop existing index option.</param>
        public virtual void Visit(SqlDropExistingIndexOption codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlDmlSpecificationTableSource.
        /// </summary>
        /// <param name="codeObject">The DML specification table source.</param>
        public virtual void Visit(SqlDmlSpecificationTableSource codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlDeleteSpecification.
        /// </summary>
        /// <param name="codeObject">The delete specification.</param>
        public virtual void Visit(SqlDeleteSpecification codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlDefaultValuesInsertSource.
        /// </summary>
        /// <param name="codeObject">The default values insert source.</param>
        public virtual void Visit(SqlDefaultValuesInsertSource codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlDdlTriggerDefinition.
        /// </summary>
        /// <param name="codeObject">The DDL trigger definition.</param>
        public virtual void Visit(SqlDdlTriggerDefinition codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlDataType.
        /// </summary>
        /// <param name="codeObject">The data type.</param>
        public virtual void Visit(SqlDataType codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlCursorVariableRefExpression.
        /// </summary>
        /// <param name="codeObject">The cursor variable reference expression.</param>
        public virtual void Visit(SqlCursorVariableRefExpression codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlCursorOption.
        /// </summary>
        /// <param name="codeObject">The cursor option.</param>
        public virtual void Visit(SqlCursorOption codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlCreateUserOption.
        /// </summary>
        /// <param name="codeObject">The create user option.</param>
        public virtual void Visit(SqlCreateUserOption codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlConstraint.
        /// </summary>
        /// <param name="codeObject">The constraint.</param>
        public virtual void Visit(SqlConstraint codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlComputedColumnDefinition.
        /// </summary>
        /// <param name="codeObject">The computed column definition.</param>
        public virtual void Visit(SqlComputedColumnDefinition codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlComparisonBooleanExpression.
        /// </summary>
        /// <param name="codeObject">The comparison expression.</param>
        public virtual void Visit(SqlComparisonBooleanExpression codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlColumnRefExpression.
        /// </summary>
        /// <param name="codeObject">The column reference expression.</param>
        public virtual void Visit(SqlColumnRefExpression codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlColumnDefinition.
        /// </summary>
        /// <param name="codeObject">The column definition.</param>
        public virtual void Visit(SqlColumnDefinition codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlColumnAssignment.
        /// </summary>
        /// <param name="codeObject">The column assignment.</param>
        public virtual void Visit(SqlColumnAssignment codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlCollateScalarExpression.
        /// </summary>
        /// <param name="codeObject">The collate expression.</param>
        public virtual void Visit(SqlCollateScalarExpression codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlClrFunctionBodyDefinition.
        /// </summary>
        /// <param name="codeObject">The CLR function body definition.</param>
        public virtual void Visit(SqlClrFunctionBodyDefinition codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlClrAssemblySpecifier.
        /// </summary>
        /// <param name="codeObject">The CLR assembly specifier.</param>
        public virtual void Visit(SqlClrAssemblySpecifier codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlChangeTrackingContext.
        /// </summary>
        /// <param name="codeObject">The change tracking context.</param>
        public virtual void Visit(SqlChangeTrackingContext codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlBuiltinScalarFunctionCallExpression.
        /// </summary>
        /// <param name="codeObject">The builtin scalar function call expression.</param>
        public virtual void Visit(SqlBuiltinScalarFunctionCallExpression codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlBooleanExpression.
        /// </summary>
        /// <param name="codeObject">The boolean expression.</param>
        public virtual void Visit(SqlBooleanExpression codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlBinaryQueryExpression.
        /// </summary>
        /// <param name="codeObject">The binary query expression.</param>
        public virtual void Visit(SqlBinaryQueryExpression codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlBinaryBooleanExpression.
        /// </summary>
        /// <param name="codeObject">The boolean binary expression.</param>
        public virtual void Visit(SqlBinaryBooleanExpression codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlBatch.
        /// </summary>
        /// <param name="codeObject">The batch.</param>
        public virtual void Visit(SqlBatch codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlAssignment.
        /// </summary>
        /// <param name="codeObject">The assignment.</param>
        public virtual void Visit(SqlAssignment codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlAllowPageLocksIndexOption.
        /// </summary>
        /// <param name="codeObject">The allow page locks index option.</param>
        public virtual void Visit(SqlAllowPageLocksIndexOption codeObject)
        {
        }

        /// <summary>
        /// Visits a SqlAggregateFunctionCallExpression.
        /// </summary>
        /// <param name="codeObject">The aggregate function call expression.</param>
        public virtual void Visit(SqlAggregateFunctionCallExpression codeObject)
        {
        }

        /// <summary>
        /// Resolves the name converter from the provider's container.
        /// </summary>
        /// <returns>The name converter.</returns>
        private ISchemaObjectNameConverter NameConverterFactory()
        {
            // Called at most once per rule instance, through the Lazy<T> wrapper; the resolved
            // converter is then reused for every later access. Any exception raised by
            // GetContainer or Resolve propagates out of the first NameConverter read and is
            // rethrown on each read after it.
            return ServiceManager.GetContainer(Context.ProviderId).Resolve<ISchemaObjectNameConverter>();
        }
    }
}
