/*
 * Turns SQL text into a form that uses positional '?' markers, and gives an overridable base for
 * objects that run queries. GetStatementKeyword classifies a statement by its first word.
 * ReplaceParameterMarkers uses ReadArgumentText to find ':name' markers, rewrites each one as '?',
 * and returns a map from each marker's ordinal position to its name. AssignParameterNames takes
 * that map and names the matching entries of a parameter list. The query and error members return
 * empty defaults, and LastError exposes the error text that derived classes can keep in errorText.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace IBM.Data.Tools.BravoZa
{
    /// <summary>
    /// Base class for data objects with command utilities.
    /// </summary>
    [Guid("2526394B-9471-4450-B0A9-24FAB5667B39")]
    public class DataObjectBase
    {
        /// <summary>
        /// Backing store for LastError, reachable from derived classes.
        /// </summary>
        protected string errorText;
        /// <summary>
        /// Not read or written anywhere in this class.
        /// </summary>
        public Object UserData;
        /// <summary>
        /// Returns "SELECT", "UPDATE", "DELETE", "INSERT" or null after trimming and lowercasing. A
        /// VALUES statement counts as SELECT, and "select" and "update" must be followed by a space
        /// to match, so "selectx" gives null.
        /// </summary>
        public static string GetStatementKeyword(String sql)
        {
            if (sql == null) return null;

            // Text that is blank or only whitespace is treated like null.
            if (sql.Trim().Length == 0) return null;

            sql = sql.Trim().ToLower();

            if (sql.StartsWith("select ") 
                || sql.StartsWith("values")) return "SELECT" ;

            if (sql.StartsWith("update ")) return "UPDATE";

            if (sql.StartsWith("delete")) return "DELETE";

            if (sql.StartsWith("insert")) return "INSERT";

            return null;
        }


        // Reads the text that follows the marker at 'pos' up to the next
        // space, comma or parenthesis.
        public static String ReadArgumentText(String sql, int pos)
        {
            char last;
            int depth;
            int beg;

            // 'pos' must index the marker character itself, and the returned text starts just
            // after it.
            beg = pos + 1;
            depth = 0;

            last = sql[pos++];

            // The loop leaves 'depth' as the count of characters read after the marker, including
            // the delimiter that stopped it, if any. For "a=:ab," with pos 2 it reads 'a', 'b' and
            // ',' and ends with depth 3.
            while (last != ' ' && last != ',' && last != ')' && last != '('
                   && pos < sql.Length)
            {
                last = sql[pos++];
                depth++;
            }

            // The delimiter that ended the text is not part of it.
            if (pos < sql.Length || last == ',' || last == ')' || last == '(')
            {
                depth--;
            }

            // Continuing the example, depth drops to 2 and the result is "ab". A marker at the
            // very end of the text, or one directly followed by a delimiter, yields null.
            if (depth > 0) return sql.Substring(beg, depth).Trim();

            return null;
        }


        // Replaces the named parameter markers of a simple sql statement
        // with '?' markers. 'keyset' maps the ordinal position of each
        // replaced marker to its name. If no marker was replaced, the
        // sql is returned unchanged and 'keyset' is null.
        public static String ReplaceParameterMarkers(String origsql,
                                      out SortedList keyset)
        {
            String sql = origsql;
            String modsql = null;
            int keyno = 0;
            int paramno = 0;
            String tok;
            IEnumerator keyenum;
            int pos;
            char tokchar;
            String value;
            int strippos;
            int marklen;
            SortedList backfill;

            // Do a quick pass over the sql to get the positions
            // of all parameters
            int idx = sql.IndexOf("?");

            // Keys are character positions, so the list holds every '?' and named marker in the
            // order they appear in the text.
            SortedList poslist = new SortedList();

            while (idx != -1)
            {
                poslist.Add(idx, "?");
                idx = sql.IndexOf("?", idx + 1);
            }


            // Check for any db2 parameter names in the SQL
            idx = sql.IndexOf(":");
            while (idx != -1)
            {
                tok = ReadArgumentText(sql, idx);

                // Only text that does not begin with a digit counts as a name, so the colon in
                // "10:30" is skipped.
                if (tok != null && !Char.IsNumber(tok.Trim()[0]))
                {
                    poslist.Add(idx, tok);
                }

                idx = sql.IndexOf(":", idx + 1);
            }

            int oldpos;
            keyset = null;
            modsql = null;
            keyno = 0;
            paramno = 0;

            // Walking positions in ascending order makes 'paramno' the ordinal of each marker
            // among all markers, whether '?' or named.
            keyenum = poslist.Keys.GetEnumerator();

            oldpos = 0;

            backfill = new SortedList();

            while (keyenum.MoveNext())
            {
                pos = (int)keyenum.Current;
                tok = (string)poslist[pos];

                if (!tok.Equals("?"))
                {
                    // Measure the marker including its ':' character.
                    value = sql.Substring(pos);
                    // After the loop and the decrement, marklen is the marker's length including
                    // ':', for example 3 for ":ab,".
                    marklen = 1;
                    for (strippos = 0; strippos < value.Length; strippos++)
                    {
                        tokchar = value[strippos];

                        if (tokchar == ' ' || tokchar == ',' || tokchar == ')')
                        {
                            break;
                        }

                        marklen++;
                    }
                    marklen--;

                    // Text since the previous named marker is copied unchanged, including any '?'
                    // markers in it, and then the named marker is replaced by " ? ".
                    modsql += sql.Substring(oldpos, pos - oldpos) + " ? ";
                    oldpos = pos + marklen;
                    keyno++;
                    // For "a = ? and b = :bv" this gives keyset {1: "bv"} and the result "a = ?
                    // and b =  ? ".
                    backfill.Add(paramno, tok);
                }

                paramno++;
            }

            if (keyno == 0) return origsql;

            keyset = backfill;

            // Appends whatever follows the last named marker.
            if (oldpos < sql.Length) modsql += sql.Substring(oldpos);

            return modsql;
        }

        /// <summary>
        /// For each ordinal in 'values', this names the ParameterDefinition at that index of
        /// 'columns' and sets its AllowNameChange. 'columns' must hold a ParameterDefinition at
        /// every such index; otherwise the 'as' cast yields null and the call throws.
        /// </summary>
        public static void AssignParameterNames(SortedList values,
                                      ArrayList columns)
        {
            ParameterDefinition ci;
            IEnumerator keys;
            Int32 pos;
            String key;

            if (values == null) return;

            keys = values.Keys.GetEnumerator();

            while (keys.MoveNext())
            {

                pos = (int)keys.Current;
                key = (string)values[pos];
                ci = columns[pos] as ParameterDefinition;
                ci.SetParamName(key);
                ci.AllowNameChange = true;
            }

            return;
        }
        public DataObjectBase()
        {
        }
        /// <summary>
        /// The 'instance' argument is not used.
        /// </summary>
        public DataObjectBase(String instance)
        {
        }

        //
        // Is SQL error dialog displayed or not
        //
        public virtual bool DontDisplaySQLError
        {
            // Always reports false, and the setter discards its value. A derived class can
            // override both.
            get
            {
                return false;
            }
            set
            {
            }
        }

        /// <summary>
        /// Returns false without showing anything, and can be overridden.
        /// </summary>
        public virtual bool ShowError(String sql, 
                                           Boolean hideerrors,
                                           IWin32Window callingwindow)
        {
            return false;
        }

        /// <summary>
        /// The query methods return null, and a null msg where there is one, without running any
        /// SQL. They are virtual, so a derived class supplies the real behavior.
        /// </summary>
        public virtual ArrayList QueryRecords(String sql)
        {
            return null;
        }
        public virtual ArrayList ExecuteQuery(String esql)
        {
            return null;
        }

        public virtual ArrayList QueryRecords(String sql,
                                                 out String msg)
        {
            msg = null;
            return null;
        }

        public virtual ArrayList QueryRecords(String sql,
                                                 out String msg,
                                                 Boolean waitForWindow)
        {
            msg = null;
            return null;
        }

        public virtual ArrayList QueryRecords(String sql, Boolean waitForWindow)
        {
            return null;
        }

        /// <summary>
        /// Reads and writes the protected errorText field.
        /// </summary>
        public String LastError
        {
            get
            {
                return errorText;
            }
            set
            {
                errorText = value;
            }
        }
    }
}
