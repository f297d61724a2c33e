-- Indexes on the column tables, which the reader searches by table and by rowset.
CREATE INDEX syscolpars_id ON syscolpars (id, colid);
CREATE INDEX sysrscols_rsid ON sysrscols (rsid);
