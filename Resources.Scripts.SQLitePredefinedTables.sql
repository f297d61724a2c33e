-- Tables of fixed values that the backup does not hold (they live in the resource database of the server): the names of
-- the values of the database settings (page verify option DBPV, user access DBUA, recovery model DBRO), as sys.databases
-- shows them. Formatted with the server version as argument 0, which these tables do not need.
CREATE TABLE syspalvalues (class TEXT, value INTEGER, name TEXT);
INSERT INTO syspalvalues VALUES
  ('DBPV', 0, 'NONE'), ('DBPV', 1, 'TORN_PAGE_DETECTION'), ('DBPV', 2, 'CHECKSUM'),
  ('DBUA', 0, 'MULTI_USER'), ('DBUA', 1, 'SINGLE_USER'), ('DBUA', 2, 'RESTRICTED_USER'),
  ('DBRO', 1, 'FULL'), ('DBRO', 2, 'BULK_LOGGED'), ('DBRO', 3, 'SIMPLE');
