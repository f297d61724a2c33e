-- The storage of each table as the reader needs it: a rowset of the table (idmajor = object id, idminor = index id)
-- with its row count and the root and first IAM page of its in-row data allocation unit (type 1).
CREATE VIEW da_structure AS
  SELECT r.*, a.auid, a.pgfirst, a.pgroot, a.pgfirstiam
  FROM sysrowsets r JOIN sysallocunits a ON a.ownerid = r.rowsetid AND a.type = 1;
