-- SQLite cannot run a DB2 CREATE PROCEDURE or CREATE FUNCTION; this stand-in script records the
-- routine in the catalog, as the server's create would.
INSERT INTO SYSCAT.ROUTINES VALUES ('S1', 'GIVE_BONUS', 'SQL3', 'P', 'CREATE PROCEDURE S1.GIVE_BONUS (IN P_ID INTEGER) LANGUAGE SQL BEGIN END');
