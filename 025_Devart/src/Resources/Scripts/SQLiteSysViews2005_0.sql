-- Catalog views over the system tables, as the functions of the reader query them: objects (OBJECT_ID, OBJECT_NAME),
-- schemas (SCHEMA_ID, SCHEMA_NAME; schemas are class 50 of sysclsobjs) and types (TYPE_NAME, and of a user type its
-- system type).
CREATE VIEW objects AS
  SELECT name, id AS object_id, nsid AS schema_id, pid AS parent_object_id, type, created AS create_date,
    modified AS modify_date
  FROM sysschobjs WHERE nsclass = 0 AND pclass = 1;
CREATE VIEW schemas AS
  SELECT name, id AS schema_id, intprop AS principal_id FROM sysclsobjs WHERE class = 50;
CREATE VIEW types AS
  SELECT name, xtype AS system_type_id, id AS user_type_id, schid AS schema_id, length AS max_length,
    prec AS precision, scale, collationid, id > 256 AS is_user_defined
  FROM sysscalartypes;
-- The XML schema collections and their namespaces, which XML_SCHEMA_NAMESPACE's schema cache loads with the catalog:
-- the XML schema system tables are not read from the backup, so they hold no collection.
CREATE TABLE xml_schema_collections (xml_collection_id INTEGER, schema_id INTEGER, principal_id INTEGER, name TEXT);
CREATE TABLE xml_schema_namespaces (xml_collection_id INTEGER, name TEXT, xml_namespace_id INTEGER);
