-- Part of the SQL Server stand-in: the T-SQL names that src/ uses, made in PostgreSQL.
-- Loaded afresh into database brims before db/Brims.sql.
DROP SCHEMA IF EXISTS dbo CASCADE;
CREATE SCHEMA dbo;

DROP DOMAIN IF EXISTS datetime CASCADE;
CREATE DOMAIN datetime AS timestamp;

CREATE OR REPLACE FUNCTION getdate() RETURNS timestamp
    LANGUAGE sql STABLE AS $$ SELECT localtimestamp $$;

CREATE OR REPLACE FUNCTION getutcdate() RETURNS timestamp
    LANGUAGE sql STABLE AS $$ SELECT now() AT TIME ZONE 'UTC' $$;

-- Seconds in one unit of DATEADD/DATEDIFF.
CREATE OR REPLACE FUNCTION tsql_unit_seconds(unit text) RETURNS double precision
    LANGUAGE sql IMMUTABLE AS $$
    SELECT CASE lower(unit)
        WHEN 'millisecond' THEN 0.001 WHEN 'second' THEN 1 WHEN 'minute' THEN 60
        WHEN 'hour' THEN 3600 WHEN 'day' THEN 86400 END $$;

CREATE OR REPLACE FUNCTION dateadd(unit text, n double precision, ts timestamp) RETURNS timestamp
    LANGUAGE sql IMMUTABLE AS $$
    SELECT ts + make_interval(secs => trunc(n) * tsql_unit_seconds(unit)) $$;

-- As in SQL Server, the count of unit boundaries crossed between a and b.
CREATE OR REPLACE FUNCTION datediff(unit text, a timestamp, b timestamp) RETURNS bigint
    LANGUAGE sql IMMUTABLE AS $$
    SELECT CASE lower(unit)
        WHEN 'millisecond' THEN floor(extract(epoch FROM b) * 1000)::bigint - floor(extract(epoch FROM a) * 1000)::bigint
        ELSE (floor(extract(epoch FROM b) / tsql_unit_seconds(unit)) - floor(extract(epoch FROM a) / tsql_unit_seconds(unit)))::bigint END $$;

-- CONVERT(type, ts, 120): 'yyyy-mm-dd hh:mi:ss', padded to n for char(n).
CREATE OR REPLACE FUNCTION tsql_convert(type text, ts timestamp, style int) RETURNS text
    LANGUAGE sql IMMUTABLE AS $$
    SELECT CASE WHEN type ~* '^char\((\d+)\)$'
        THEN rpad(to_char(ts, 'YYYY-MM-DD HH24:MI:SS'), substring(type FROM '(\d+)')::int)
        ELSE to_char(ts, 'YYYY-MM-DD HH24:MI:SS') END $$;
