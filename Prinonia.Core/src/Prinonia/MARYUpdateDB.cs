/*
 * Reads and writes a SQL Server catalogue of arkiveringsvers, udgave, datapakke, medie, magasin
 * and batch rows through ADO.NET, opening a new SqlConnection from the caller's connection string
 * on each call. The read methods run one parameterised query each and report status in the return
 * value: mostly "-1" or -1 when the connection cannot be opened, an empty value or 0 when nothing
 * matches, and otherwise the first row or a delimited list of rows. The write methods work inside
 * a SqlTransaction with a savepoint named RB1. They look rows up through a SqlDataAdapter whose
 * SelectCommand is enlisted in that transaction, and return "0" on success or a message string on
 * failure. MaryUpdateDEAinfo chains get-or-create steps, so keys found or inserted early feed the
 * later inserts. Every query value passes through AddParameter, and no state is kept between
 * calls.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;

namespace Prinonia
{
    /// <summary>
    /// Has no fields, so an instance carries nothing from one call to the next. Each method depends
    /// only on its arguments and the database.
    /// </summary>
    class MARYUpdateDB
    {
        public MARYUpdateDB()
        {

        }

        private static void AddParameter(SqlCommand cmd, string name, object value)
        {
            cmd.Parameters.AddWithValue(name, value ?? "");
        }

        /// <summary>
        /// Returns the fingerAftryk of the datapakke whose medieid, udgave and avid match the three
        /// arguments. It returns "" when no row matches and "-1" when the connection cannot be
        /// opened. Only the first row is read. A NULL column becomes "" through ToString on DBNull.
        /// </summary>
        public string MaryHentDatapakkeMD5(string connectionString, string av, string udgave, string datapakke)
        {
            string dp_MD5checksum = "";

            SqlConnection objMyConnection = new SqlConnection(connectionString);
            SqlDataReader objMyDataReader = null;

            try
            {
                // Only Open is guarded here. An exception from ExecuteReader is not caught, so it
                // reaches the caller after the finally block has closed the reader and connection.
                try
                {
                    objMyConnection.Open();
                }
                catch
                {
                    dp_MD5checksum = "-1";
                    return dp_MD5checksum;
                }

                SqlCommand cmdquery = new SqlCommand(@" SELECT fingerAftryk FROM tbldatapakke INNER JOIN tbludgave ON tbldatapakke.udgavekey = tbludgave.udgavekey INNER JOIN tblarkiveringsvers ON tbludgave.arkiveringsverskey = tblarkiveringsvers.arkiveringsverskey WHERE tbldatapakke.medieid=@datapakke AND tblUdgave.udgave=@udgave AND tblArkiveringsVers.avid=@av", objMyConnection);
                AddParameter(cmdquery, "@datapakke", datapakke);
                AddParameter(cmdquery, "@udgave", udgave);
                AddParameter(cmdquery, "@av", av);

                objMyDataReader = cmdquery.ExecuteReader();

                // HasRows is checked before Read, so the empty-result case leaves the "" default
                // in place.
                if (objMyDataReader.HasRows)
                {
                    objMyDataReader.Read();
                    dp_MD5checksum = objMyDataReader[0].ToString();
                }
            }
            finally
            {
                // The reader is closed before the connection it runs on. It stays null if the
                // method left before ExecuteReader.
                if (objMyDataReader != null)
                    objMyDataReader.Close();

                if (objMyConnection != null)
                    objMyConnection.Close();
            }
            return dp_MD5checksum;
        }


        /// <summary>
        /// Runs the same three-way join as MaryHentDatapakkeMD5 but reports only existence: 1 if at
        /// least one row matches, 0 if none, and -1 if Open fails.
        /// </summary>
        public int MaryFindesDatapakke(string connectionString, string av, string udgave, string datapakke)
        {

            SqlConnection objMyConnection = new SqlConnection(connectionString);
            SqlDataReader objMyDataReader = null;

            try
            {
                try
                {
                    objMyConnection.Open();
                }
                catch
                {
                    return -1;
                }

                SqlCommand cmdquery = new SqlCommand(@" SELECT fingerAftryk FROM tbldatapakke INNER JOIN tbludgave ON tbldatapakke.udgavekey = tbludgave.udgavekey INNER JOIN tblarkiveringsvers ON tbludgave.arkiveringsverskey = tblarkiveringsvers.arkiveringsverskey WHERE tbldatapakke.medieid=@datapakke AND tblUdgave.udgave=@udgave AND tblArkiveringsVers.avid=@av", objMyConnection);
                AddParameter(cmdquery, "@datapakke", datapakke);
                AddParameter(cmdquery, "@udgave", udgave);
                AddParameter(cmdquery, "@av", av);

                objMyDataReader = cmdquery.ExecuteReader();

                // Returning from inside try still runs the finally block, so the reader and
                // connection are closed before the caller sees 1.
                if (objMyDataReader.HasRows)
                {
                    return 1;
                }
            }
            finally
            {
                if (objMyDataReader != null)
                    objMyDataReader.Close();

                if (objMyConnection != null)
                    objMyConnection.Close();
            }
            return 0;
        }


        /// <summary>
        /// Returns the first udgave for the given avid under ORDER BY udgave DESC. It returns ""
        /// when the avid has no udgave rows and "-1" for any exception, including a failed Open,
        /// because the whole body sits in one try with a catch-all.
        /// </summary>
        public string MaryHentSenesteUdgave(string connectionString, string AV)
        {

            string AVudgave="";
            SqlConnection objMyConnection = new SqlConnection(connectionString);
            SqlDataReader objMyDataReader = null;
            DataTable tbl = new DataTable();

            try
            {
                objMyConnection.Open();
                // The adapter is created with empty command text. The real query and its @av
                // parameter are set on SelectCommand before Fill runs it.
                SqlDataAdapter MyDataAdapter = new SqlDataAdapter("", objMyConnection);

                string strSQL = "SELECT udgave FROM tbludgave INNER JOIN tblarkiveringsvers ON tbludgave.arkiveringsverskey = tblarkiveringsvers.arkiveringsverskey WHERE tblArkiveringsVers.avid=@av ORDER BY udgave DESC";

                MyDataAdapter.SelectCommand.CommandText = strSQL;
                AddParameter(MyDataAdapter.SelectCommand, "@av", AV);
                // Fill opens no connection of its own here because the connection is already open.
                // It loads every matching row, and only row 0 is used.
                MyDataAdapter.Fill(tbl);

                if (tbl.Rows.Count > 0)
                {
                    AVudgave = tbl.Rows[0]["udgave"].ToString();
                }
                return AVudgave;
            }
            catch
            {
                AVudgave = "-1";
                return AVudgave;
            }
            finally
            {
                if (objMyDataReader != null)
                    objMyDataReader.Close();

                if (objMyConnection != null)
                    objMyConnection.Close();
            }
        }





        /// <summary>
        /// Returns the ISO_MD5 value of the tblmedie row with the given fysmid. It returns "" when
        /// there is no such row or the column is NULL, and "-1" when the connection cannot be
        /// opened.
        /// </summary>
        public string MaryHentISOMD5(string connectionString, string fysmid)
        {
            string md5key = "";

            SqlConnection objMyConnection = new SqlConnection(connectionString);
            SqlDataReader objMyDataReader = null;

            try
            {
                try
                {
                    objMyConnection.Open();
                }
                catch
                {
                    md5key = "-1";
                    return md5key;
                }

                // The verbatim string spans two source lines, so the SQL text includes the line
                // break and leading spaces. SQL Server treats them as whitespace.
                SqlCommand cmdquery = new SqlCommand(@" SELECT ISO_MD5 FROM tblmedie 
                WHERE tblmedie.fysmid=@fysmid", objMyConnection);
                AddParameter(cmdquery, "@fysmid", fysmid);

                objMyDataReader = cmdquery.ExecuteReader();

                if (objMyDataReader.HasRows)
                {
                    objMyDataReader.Read();
                    md5key = objMyDataReader[0].ToString();
                }
            }
            finally
            {
                if (objMyDataReader != null)
                    objMyDataReader.Close();

                if (objMyConnection != null)
                    objMyConnection.Close();
            }
            return md5key;
        }




    /**
         Returnerer alle arkiveringsversioner og udgaver der matcher time intervallet.
         o  fraOgMedDato = dd-mm-yyyy
         
         Hvis der er tale som en fejl, så returneres én string med indholdet -1. 

         */

    public List<string> MaryHentAVerFraDato(string connectionString, string fraOgMedDato, string tilOgMedDato)
    {
        // Each entry has the form "avid,udgave", one per joined row whose Udgavedato lies within
        // both bounds inclusive. For example, avid AV7 with udgave 2 gives "AV7,2". When nothing
        // matches, the list is empty rather than holding "-1".
        List<string> myAVlist = new List<string>();

            SqlConnection objMyConnection = new SqlConnection(connectionString);
            SqlDataReader objMyDataReader = null;

            try
            {
                try
                {
                    objMyConnection.Open();
                }
                catch
                {
                    myAVlist.Add("-1");
                    return myAVlist;
                }

                // The bounds are sent as strings, so SQL Server converts them to the Udgavedato
                // column type. Whether a given text converts depends on the server's date
                // settings.
                SqlCommand cmdquery = new SqlCommand(@" SELECT avid, udgave FROM tblArkiveringsVers INNER JOIN tbludgave ON tblarkiveringsvers.arkiveringsverskey = tbludgave.arkiveringsverskey WHERE tbludgave.Udgavedato >=@fraOgMedDato AND tbludgave.Udgavedato <=@tilOgMedDato", objMyConnection);
                AddParameter(cmdquery, "@fraOgMedDato", fraOgMedDato);
                AddParameter(cmdquery, "@tilOgMedDato", tilOgMedDato);

                objMyDataReader = cmdquery.ExecuteReader();

                // The while loop alone would handle an empty result. The HasRows test only skips
                // it.
                if (objMyDataReader.HasRows)
                {
                    while (objMyDataReader.Read())
                    {
                        myAVlist.Add(objMyDataReader[0].ToString() + "," + objMyDataReader[1].ToString());
                    }
                }
            }
            finally
            {
                if (objMyDataReader != null)
                    objMyDataReader.Close();

                if (objMyConnection != null)
                    objMyConnection.Close();
            }

            return myAVlist;
        }
        /**
         default tilOgMedDato til 'nu'
         */

        public List<string>MaryHentAVerFraDato(String connectionString, string fraOgMedDato)
        {
            // Same output format and "-1" convention as the two-bound overload. The query applies
            // only the lower bound, so every udgave with Udgavedato on or after fraOgMedDato
            // matches.
            List<string> myAVlist = new List<string>();

            SqlConnection objMyConnection = new SqlConnection(connectionString);
            SqlDataReader objMyDataReader = null;

            try
            {
                try
                {
                    objMyConnection.Open();
                }
                catch
                {
                    myAVlist.Add("-1");
                    return myAVlist;
                }

                SqlCommand cmdquery = new SqlCommand(@" SELECT avid, udgave FROM tblArkiveringsVers INNER JOIN tbludgave ON tblarkiveringsvers.arkiveringsverskey = tbludgave.arkiveringsverskey WHERE tbludgave.Udgavedato >=@fraOgMedDato", objMyConnection);
                AddParameter(cmdquery, "@fraOgMedDato", fraOgMedDato);

                objMyDataReader = cmdquery.ExecuteReader();

                if (objMyDataReader.HasRows)
                {
                    while (objMyDataReader.Read())
                    {
                        myAVlist.Add(objMyDataReader[0].ToString() + "," + objMyDataReader[1].ToString());
                    }
                }
            }
            finally
            {
                if (objMyDataReader != null)
                    objMyDataReader.Close();

                if (objMyConnection != null)
                    objMyConnection.Close();
            }
            return myAVlist;
        }






        /// <summary>
        /// Counts distinct fysmid values of the medie rows linked to the magasin row with the given
        /// aeske. It returns -1 when the connection cannot be opened.
        /// </summary>
        public int MaryHentMagasinMedieCount(string connectionString, string aeske)
        {
            int MediecountInMagasin = 0;

            SqlConnection objMyConnection = new SqlConnection(connectionString);
            SqlDataReader objMyDataReader = null;

            try
            {
                try
                {
                    objMyConnection.Open();
                }
                catch
                {
                    return -1;
                }

                SqlCommand cmdquery = new SqlCommand(@" SELECT COUNT(DISTINCT fysmid) as Antal FROM tblmedie INNER JOIN tblmagasin ON tblmedie.magasinkey = tblmagasin.magasinkey WHERE tblmagasin.aeske=@aeske", objMyConnection);
                AddParameter(cmdquery, "@aeske", aeske);

                objMyDataReader = cmdquery.ExecuteReader();

                // COUNT always yields exactly one row, so this branch runs whenever the query
                // succeeds. A box with no medie gives 0 rather than the initial value being kept
                // by default.
                if (objMyDataReader.HasRows)
                {
                    objMyDataReader.Read();
                    MediecountInMagasin = Convert.ToInt32(objMyDataReader[0]);
                }
            }
            finally
            {
                if (objMyDataReader != null)
                    objMyDataReader.Close();

                if (objMyConnection != null)
                    objMyConnection.Close();
            }

            return MediecountInMagasin;
        }




        /// <summary>
        /// Finds another medie of type 'ISOImage' that shares a datapakke with the given fysmid.
        /// The subquery collects every datapakkekey linked to fysmid through tbldpmedie. The outer
        /// query returns the DISTINCT fysmids linked to any of those keys whose medietype is
        /// 'ISOImage', which can include fysmid itself.
        /// </summary>
        public string MaryHentSBFysmID(string connectionString, string fysmid)
        {
            string sb_fysmid = "";

            SqlConnection objMyConnection = new SqlConnection(connectionString);
            SqlDataReader objMyDataReader = null;

            try
            {
                try
                {
                    objMyConnection.Open();
                }
                catch
                {
                    sb_fysmid = "-1";
                    return sb_fysmid;
                }

                SqlCommand cmdquery = new SqlCommand(@" SELECT DISTINCT fysmid FROM tblmedie INNER JOIN tbldpmedie ON tblmedie.mediekey = tbldpmedie.mediekey INNER JOIN tblmedietype ON tblmedie.medietypekey = tblmedietype.medietypekey WHERE tbldpmedie.datapakkekey IN (SELECT  datapakkekey FROM tblmedie INNER JOIN tbldpmedie ON tblmedie.mediekey = tbldpmedie.mediekey WHERE fysmid =@fysmid) AND MedieType ='ISOImage'", objMyConnection);
                AddParameter(cmdquery, "@fysmid", fysmid);

                objMyDataReader = cmdquery.ExecuteReader();

                // Only the first row is taken. The query has no ORDER BY, so if several ISOImage
                // medie qualify, the row returned is not fixed. It returns "" when none qualify
                // and "-1" when Open fails.
                if (objMyDataReader.HasRows)
                {
                    objMyDataReader.Read();
                    sb_fysmid = objMyDataReader[0].ToString();
                }
            }
            finally
            {
                if (objMyDataReader != null)
                    objMyDataReader.Close();

                if (objMyConnection != null)
                    objMyConnection.Close();
            }
            return sb_fysmid;
        }

        /// <summary>
        /// Lists the DISTINCT fysmids that share at least one datapakke with the given fysmid and
        /// are linked with eksemplar equal to eks. For example, if fysmid A and B both hold
        /// datapakke 5, with A as eksemplar 1 and B as eksemplar 2, then eks 2 gives [B] and eks 1
        /// gives [A]. The result is null both for a negative eks and for a failed Open, and an
        /// empty list when nothing matches.
        /// </summary>
        public List<string> MaryHentFysmID(string connectionString, string fysmid, int eks)
        {
            if (eks < 0)
                return null;

            List<string> fysmidliste = new List<string>();

            SqlConnection objMyConnection = new SqlConnection(connectionString);
            SqlDataReader objMyDataReader = null;

            try
            {
                try
                {
                    objMyConnection.Open();
                }
                catch
                {
                    return null;
                }

                SqlCommand cmdquery = new SqlCommand(@" SELECT DISTINCT fysmid FROM tblmedie INNER JOIN tbldpmedie ON tblmedie.mediekey = tbldpmedie.mediekey INNER JOIN tblmedietype ON tblmedie.medietypekey = tblmedietype.medietypekey WHERE tbldpmedie.datapakkekey IN (SELECT  datapakkekey FROM tblmedie INNER JOIN tbldpmedie ON tblmedie.mediekey = tbldpmedie.mediekey WHERE fysmid =@fysmid) AND tbldpmedie.eksemplar =@eks", objMyConnection);
                AddParameter(cmdquery, "@fysmid", fysmid);
                // eks is sent as its decimal text, and the server converts it for the comparison
                // with tbldpmedie.eksemplar.
                AddParameter(cmdquery, "@eks", eks.ToString());
                objMyDataReader = cmdquery.ExecuteReader();

                while (objMyDataReader.Read())
                {
                    fysmidliste.Add(objMyDataReader[0].ToString());
                }
            }
            finally
            {
                if (objMyDataReader != null)
                    objMyDataReader.Close();

                if (objMyConnection != null)
                    objMyConnection.Close();
            }

            return fysmidliste;
        }

        /// <summary>
        /// Returns the aeske of the magasin row that the medie with this fysmid points to through
        /// magasinkey. It returns "" when the medie is missing or has no matching magasin row,
        /// because of the inner join, and "-1" when Open fails.
        /// </summary>
        public string MaryHentMagasinInfo(string connectionString, string fysmid)
        {
            string magasinid = "";

            SqlConnection objMyConnection = new SqlConnection(connectionString);
            SqlDataReader objMyDataReader = null;

            try
            {
                try
                {
                    objMyConnection.Open();
                }
                catch
                {
                    magasinid = "-1";
                    return magasinid;
                }

                SqlCommand cmdquery = new SqlCommand(@" SELECT aeske FROM tblmedie INNER JOIN tblmagasin ON tblmedie.magasinkey = tblmagasin.magasinkey WHERE tblmedie.fysmid=@fysmid", objMyConnection);
                AddParameter(cmdquery, "@fysmid", fysmid);

                objMyDataReader = cmdquery.ExecuteReader();

                if (objMyDataReader.HasRows)
                {
                    objMyDataReader.Read();
                    magasinid = objMyDataReader[0].ToString();
                }
            }
            finally
            {
                if (objMyDataReader != null)
                    objMyDataReader.Close();

                if (objMyConnection != null)
                    objMyConnection.Close();
            }

            return magasinid;
        }

        /// <summary>
        /// Reads Krypteringsnoegle_nr of the medie with the given fysmid as text. It returns ""
        /// when no row matches or the column is NULL, and "-1" when the connection cannot be
        /// opened.
        /// </summary>
        public string MaryHentCryptKey(string connectionString, string fysmid)
        {
            string cryptkey = "";

            SqlConnection objMyConnection = new SqlConnection(connectionString);
            SqlDataReader objMyDataReader = null;

            try
            {
                try
                {
                    objMyConnection.Open();
                }
                catch
                {
                    cryptkey = "-1";
                    return cryptkey;
                }

                SqlCommand cmdquery = new SqlCommand(@" SELECT Krypteringsnoegle_nr FROM tblmedie WHERE tblmedie.fysmid=@fysmid", objMyConnection);
                AddParameter(cmdquery, "@fysmid", fysmid);

                objMyDataReader = cmdquery.ExecuteReader();

                if (objMyDataReader.HasRows)
                {
                    objMyDataReader.Read();
                    cryptkey = objMyDataReader[0].ToString();
                }
            }
            finally
            {
                if (objMyDataReader != null)
                    objMyDataReader.Close();

                if (objMyConnection != null)
                    objMyConnection.Close();
            }

            return cryptkey;
        }


        /// <summary>
        /// Looks up specID of the tblregelsaet row that the udgave with this udgave and avid
        /// references. Both a failed Open and a missing row return -1, so callers cannot tell the
        /// two apart. Convert.ToInt32 accepts the column as whatever numeric type the server
        /// returns.
        /// </summary>
        public int MaryHentRegelSaet(string connectionString, string AVID, string Udgave)
        {
            int regelsaet = -1;

            SqlConnection objMyConnection = new SqlConnection(connectionString);
            SqlDataReader objMyDataReader = null;

            try
            {
                try
                {
                    objMyConnection.Open();
                }
                catch
                {
                    return -1;
                }

                SqlCommand cmdquery = new SqlCommand(@" SELECT specID FROM tblregelsaet INNER JOIN tbludgave ON tbludgave.regelSaetKey = tblregelsaet.regelSaetKey INNER JOIN tblarkiveringsvers ON tbludgave.arkiveringsverskey = tblarkiveringsvers.arkiveringsverskey WHERE tbludgave.udgave=@udgave AND tblarkiveringsvers.avid=@avid", objMyConnection);
                AddParameter(cmdquery, "@udgave", Udgave);
                AddParameter(cmdquery, "@avid", AVID);

                objMyDataReader = cmdquery.ExecuteReader();

                if (objMyDataReader.HasRows)
                {
                    objMyDataReader.Read();
                    regelsaet = Convert.ToInt32(objMyDataReader[0]);
                }
            }
            finally
            {
                if (objMyDataReader != null)
                    objMyDataReader.Close();

                if (objMyConnection != null)
                    objMyConnection.Close();
            }

            return regelsaet;
        }

        /// <summary>
        /// Sets Krypteringsnoegle_nr on every tblMedie row with the given fysmid. It first checks
        /// that such a row exists and returns "0" after committing. Open and BeginTransaction sit
        /// outside the inner try, so failures there are not turned into a message and propagate
        /// after the finally closes the connection.
        /// </summary>
        public string MaryUpdateCryptKey(string connectionString, string fysmid, string cryptkey)
        {
            SqlConnection objMyConnection = new SqlConnection(connectionString);

            try
            {
                objMyConnection.Open();

                SqlTransaction MyTransaction = objMyConnection.BeginTransaction();

                // The savepoint gives the catch block a named point to roll back to.
                // Rollback("RB1") undoes work after the savepoint but leaves the transaction
                // itself pending until the connection is closed.
                MyTransaction.Save("RB1");

                try
                {
                    DataTable tbl = new DataTable();

                    SqlCommand cmd = new SqlCommand("", objMyConnection, MyTransaction);


                    SqlDataAdapter MyDataAdapter = new SqlDataAdapter("", objMyConnection);

                    string strSQL = "SELECT * FROM tblMedie WHERE fysmid=@fysmid";

                    // SqlClient rejects a command on a connection with a pending local transaction
                    // unless the command is enlisted in it. Without this assignment, Fill would
                    // throw and the catch would report a failure.
                    MyDataAdapter.SelectCommand.Transaction = MyTransaction;

                    MyDataAdapter.SelectCommand.CommandText = strSQL;
                    AddParameter(MyDataAdapter.SelectCommand, "@fysmid", fysmid);

                    MyDataAdapter.Fill(tbl);

                    // This return skips Commit. The finally block closes the connection, which
                    // ends the still-open transaction without any change having been made.
                    if (tbl.Rows.Count == 0)
                        return "MaryUpdateCryptKey - Der findes ikke et medie for fysmid " + fysmid + " i databasen";

                    strSQL = "UPDATE  tblMedie SET Krypteringsnoegle_nr=@cryptkey WHERE fysmid =@fysmid";

                    cmd.CommandText = strSQL;
                    AddParameter(cmd, "@cryptkey", cryptkey);
                    AddParameter(cmd, "@fysmid", fysmid);

                    // The existence check and the UPDATE both filter on fysmid alone. If several
                    // rows share a fysmid, all of them receive the new key.
                    cmd.ExecuteNonQuery();

                    MyTransaction.Commit();
                    return "0";
                }
                catch
                {
                    MyTransaction.Rollback("RB1");

                    return "MaryUpdateCryptKey - Fejl ved åbning af database forbindelse!";
                }
            }
            finally
            {
                if (objMyConnection != null)
                    objMyConnection.Close();
            }
        }

        /// <summary>
        /// Follows the same steps as MaryUpdateCryptKey: enlist, confirm a tblMedie row for fysmid
        /// exists, then update. The only difference is that it writes the ISO_MD5 column from MD5.
        /// It returns "0" after commit, a message when fysmid is unknown, and a fixed message after
        /// rolling back to RB1 on any other exception in the inner block.
        /// </summary>
        public string MaryUpdateISOMD5(string connectionString, string fysmid, string MD5)
        {
            SqlConnection objMyConnection = new SqlConnection(connectionString);

            try
            {
                objMyConnection.Open();

                SqlTransaction MyTransaction = objMyConnection.BeginTransaction();

                MyTransaction.Save("RB1");

                try
                {
                    DataTable tbl = new DataTable();

                    SqlCommand cmd = new SqlCommand("", objMyConnection, MyTransaction);


                    SqlDataAdapter MyDataAdapter = new SqlDataAdapter("", objMyConnection);

                    string strSQL = "SELECT * FROM tblMedie WHERE fysmid=@fysmid";

                    MyDataAdapter.SelectCommand.Transaction = MyTransaction;

                    MyDataAdapter.SelectCommand.CommandText = strSQL;
                    AddParameter(MyDataAdapter.SelectCommand, "@fysmid", fysmid);
                    MyDataAdapter.Fill(tbl);

                    if (tbl.Rows.Count == 0)
                        return "MaryUpdateISOMD5 - Der findes ikke et medie for fysmid " + fysmid + " i databasen";

                    strSQL = "UPDATE  tblMedie SET ISO_MD5=@md5 WHERE fysmid =@fysmid";

                    cmd.CommandText = strSQL;
                    AddParameter(cmd, "@md5", MD5);
                    AddParameter(cmd, "@fysmid", fysmid);
                    cmd.ExecuteNonQuery();

                    MyTransaction.Commit();
                    return "0";
                }
                catch
                {
                    MyTransaction.Rollback("RB1");

                    return "MaryUpdateCryptKey - Fejl ved åbning af database forbindelse!";
                }
            }
            finally
            {
                if (objMyConnection != null)
                    objMyConnection.Close();
            }
        }






        /// <summary>
        /// Points the medie with this fysmid at the magasin row whose aeske equals kasse, creating
        /// that magasin row first if none exists. It returns "0" only when the final UPDATE touches
        /// exactly one medie row. Unlike the other updaters, Open and BeginTransaction failures are
        /// caught and reported as a message.
        /// </summary>
        public string MaryUpdateMagasinInfo(string connectionString, string fysmid, string kasse)
        {
            SqlConnection objMyConnection = new SqlConnection(connectionString);

            try
            {
                // Declared outside the try so both the inner try and its catch can use the
                // transaction created in the first block.
                SqlTransaction MyTransaction;

                try
                {
                    objMyConnection.Open();

                    MyTransaction = objMyConnection.BeginTransaction();
                    MyTransaction.Save("RB1");
                }
                catch
                {
                    return "MaryUpdateMagasinInfo - Fejl ved åbning af database";
                }
         
                try
                {

                    SqlDataAdapter MyDataAdapter = new SqlDataAdapter("", objMyConnection);

                    MyDataAdapter.SelectCommand.Transaction = MyTransaction;

                    DataTable tbl = new DataTable();

                    SqlCommand cmd = new SqlCommand("", objMyConnection, MyTransaction);
                    string strSQL = "SELECT * FROM tblmagasin WHERE aeske=@kasse";

                    MyDataAdapter.SelectCommand.CommandText = strSQL;
                    AddParameter(MyDataAdapter.SelectCommand, "@kasse", kasse);
                    MyDataAdapter.Fill(tbl);

                    // Get-or-create: the magasin row is inserted only when the first SELECT found
                    // none for kasse. It is inserted through cmd, which is enlisted in the
                    // transaction, so the following SELECT on the same transaction sees the new
                    // row.
                    if (tbl.Rows.Count == 0)
                    {
                        strSQL = "INSERT INTO tblmagasin (aeske) VALUES (@kasse)";
                        cmd.CommandText = strSQL;
                        cmd.Parameters.Clear();
                        AddParameter(cmd, "@kasse", kasse);
                        cmd.ExecuteNonQuery();
                    }


                    // The @kasse parameter added for the first SELECT is still on SelectCommand
                    // and is reused here. Only the command text changes.
                    strSQL = "SELECT magasinkey FROM tblmagasin WHERE aeske =@kasse";
                    MyDataAdapter.SelectCommand.CommandText = strSQL;
                    // Fill appends to tbl without clearing it. Rows[0] is therefore the first row
                    // loaded, coming from the earlier SELECT * when the box already existed, or
                    // from this query when it was just inserted. The (int) cast requires
                    // magasinkey to come back as a 32-bit integer.
                    MyDataAdapter.Fill(tbl);

                    int kasseID = (int)tbl.Rows[0]["magasinkey"];

                    strSQL = "UPDATE tblmedie SET magasinkey =@kasseID WHERE fysmid=@fysmid";
                    cmd.CommandText = strSQL;
                    cmd.Parameters.Clear();
                    AddParameter(cmd, "@kasseID", kasseID.ToString());
                    AddParameter(cmd, "@fysmid", fysmid);
                    // An update count other than one, whether zero for an unknown fysmid or more
                    // for duplicates, rolls back to RB1, including any magasin row inserted above.
                    // In that case it returns the message in place of committing.
                    if (cmd.ExecuteNonQuery() == 1)
                        MyTransaction.Commit();
                    else
                    {
                        MyTransaction.Rollback("RB1");
                        return "MaryUpdateMagasinInfo - kunne ikke finde fysmid: " + fysmid;
                    }
                }
                catch
                {
                    MyTransaction.Rollback("RB1");
                    return "MaryUpdateMagasinInfo - Fejl ved opdatering af tblmedie, magasinkey " + kasse + " " + fysmid;
                }
            }
            finally
            {
                if (objMyConnection != null)
                    objMyConnection.Close();
            }
            // Reached only after the Commit branch, because every other path inside the try has
            // already returned.
            return "0";
      
        }





        /// <summary>
        /// Records one medie of one datapakke in a single transaction, creating or completing rows
        /// in order: tblarkiveringsvers for ArkiveringsVersionID, then tbludgave, tbldatapakke,
        /// tblmedie and the tbldpmedie link, and finally tblproducent and tblbatch when Batch is
        /// given. Each step looks a row up first and inserts only when it is missing. The key it
        /// reads afterwards is passed to the next step. It returns "0" after commit, or a message
        /// naming the step or the exception.
        /// </summary>
        public string MaryUpdateDEAinfo(string connectionString, string ArkiveringsVersionID, string SystemNavn, string StrARKVERStartDato, string StrARKVERSlutDato, string AflType, string TidligereAfl, string Udgave, string StrUdgaveDato, string StrDPMaxSize, string StrRS, string Eksemplar, string FYSMID, string StrFYSMIDOprettelsesDato, string Loebenummer, string StrMT, string Mediekode, string Leverandoer, string Fabrikat, string Batch, string MedieID, string Fingeraftryk, string DPSize)
        {

            string strSQL;
            SqlConnection objMyConnection = new SqlConnection(connectionString);

            try
            {
                objMyConnection.Open();
            }
            catch
            {
                return "MaryUpdateDEAInfo - Fejl ved åbning af database";
            }

            // BeginTransaction and Save run outside the try below. An exception here leaves the
            // method without a message and without closing the connection explicitly.
            SqlTransaction MyTransaction = objMyConnection.BeginTransaction();
            MyTransaction.Save("RB1");
            try
            {
                DataTable tbl = new DataTable();

                SqlCommand cmd = new SqlCommand("", objMyConnection, MyTransaction);

                strSQL = "SELECT * FROM tblarkiveringsvers WHERE avid=@avid";
                SqlDataAdapter MyDataAdapter = new SqlDataAdapter("", objMyConnection);
                MyDataAdapter.SelectCommand.Transaction = MyTransaction;
                MyDataAdapter.SelectCommand.CommandText = strSQL;
                AddParameter(MyDataAdapter.SelectCommand, "@avid", ArkiveringsVersionID);
                MyDataAdapter.Fill(tbl);

                // After inserting a bare avid row, the same SELECT is run again with its @avid
                // parameter still in place. tbl is cleared first so Rows[0] is the new row.
                if (tbl.Rows.Count == 0)
                {
                    cmd.CommandText = "INSERT INTO tblarkiveringsvers (avid) VALUES (@avid)";
                    cmd.Parameters.Clear();
                    AddParameter(cmd, "@avid", ArkiveringsVersionID);
                    cmd.ExecuteNonQuery();

                    MyDataAdapter.SelectCommand.CommandText = strSQL;
                    tbl.Clear();
                    MyDataAdapter.Fill(tbl);
                }

                // DBNull.ToString() returns "", so each of these checks fires for NULL as well as
                // for an empty string. Existing values are never overwritten, and only empty
                // columns are filled from the arguments. All five checks read the same tbl row, so
                // they see the values as they were before these updates.
                if (tbl.Rows[0]["systemnavn"].ToString() == "")
                {
                    cmd.CommandText = "UPDATE tblarkiveringsvers SET systemnavn=@vaerdi WHERE avid=@avid";
                    cmd.Parameters.Clear();
                    AddParameter(cmd, "@vaerdi", SystemNavn);
                    AddParameter(cmd, "@avid", ArkiveringsVersionID);
                    cmd.ExecuteNonQuery();
                }
                if (tbl.Rows[0]["arkverstartdato"].ToString() == "")
                {
                    cmd.CommandText = "UPDATE tblarkiveringsvers SET arkverstartdato=@vaerdi WHERE avid=@avid";
                    cmd.Parameters.Clear();
                    AddParameter(cmd, "@vaerdi", StrARKVERStartDato);
                    AddParameter(cmd, "@avid", ArkiveringsVersionID);
                    cmd.ExecuteNonQuery();
                }
                if (tbl.Rows[0]["arkverslutdato"].ToString() == "")
                {
                    cmd.CommandText = "UPDATE tblarkiveringsvers SET arkverslutdato=@vaerdi WHERE avid=@avid";
                    cmd.Parameters.Clear();
                    AddParameter(cmd, "@vaerdi", StrARKVERSlutDato);
                    AddParameter(cmd, "@avid", ArkiveringsVersionID);
                    cmd.ExecuteNonQuery();
                }
                if (tbl.Rows[0]["afleveringstypekey"].ToString() == "")
                {
                    cmd.CommandText = "UPDATE tblarkiveringsvers SET afleveringstypekey=@vaerdi WHERE avid=@avid";
                    cmd.Parameters.Clear();
                    AddParameter(cmd, "@vaerdi", AflType);
                    AddParameter(cmd, "@avid", ArkiveringsVersionID);
                    cmd.ExecuteNonQuery();
                }
                if (tbl.Rows[0]["tidligereav"].ToString() == "")
                {
                    cmd.CommandText = "UPDATE tblarkiveringsvers SET tidligereav=@vaerdi WHERE avid=@avid";
                    cmd.Parameters.Clear();
                    AddParameter(cmd, "@vaerdi", TidligereAfl);
                    AddParameter(cmd, "@avid", ArkiveringsVersionID);
                    cmd.ExecuteNonQuery();
                }

                // The arkiveringsvers key is captured before tbl is cleared and reused. Every
                // later udgave query and insert relies on this string.
                string strAVKey = tbl.Rows[0]["arkiveringsverskey"].ToString();

                //Der hentes udgaver

                strSQL = "SELECT udgave FROM tbludgave INNER JOIN tblarkiveringsvers ON tbludgave.arkiveringsverskey = tblarkiveringsvers.arkiveringsverskey WHERE tblArkiveringsVers.avid=@avid AND tbludgave.udgave =@udgave";
                MyDataAdapter.SelectCommand.CommandText = strSQL;
                MyDataAdapter.SelectCommand.Parameters.Clear();
                AddParameter(MyDataAdapter.SelectCommand, "@avid", ArkiveringsVersionID);
                AddParameter(MyDataAdapter.SelectCommand, "@udgave", Udgave);
                tbl.Clear();
                MyDataAdapter.Fill(tbl);

                // An udgave row is inserted only with udgave and arkiveringsverskey. Its other
                // columns are filled in the block that follows.
                if (tbl.Rows.Count == 0)
                {
                    cmd.CommandText = "INSERT tbludgave (udgave,arkiveringsverskey) VALUES (@udgave,@avkey)";
                    cmd.Parameters.Clear();
                    AddParameter(cmd, "@udgave", Udgave);
                    AddParameter(cmd, "@avkey", strAVKey);
                    cmd.ExecuteNonQuery();
                }

                strSQL = "SELECT * FROM tbludgave WHERE arkiveringsverskey=@avkey AND Udgave =@udgave";
                MyDataAdapter.SelectCommand.CommandText = strSQL;
                MyDataAdapter.SelectCommand.Parameters.Clear();
                AddParameter(MyDataAdapter.SelectCommand, "@avkey", strAVKey);
                AddParameter(MyDataAdapter.SelectCommand, "@udgave", Udgave);
                tbl.Clear();
                MyDataAdapter.Fill(tbl);

                // Exactly one udgave row is expected here. With any other count, the udgavedato,
                // datapakketype and regelsaet steps are skipped, and the method continues with the
                // datapakke step.
                if (tbl.Rows.Count == 1)
                {
                    if (tbl.Rows[0]["udgavedato"].ToString() == "")
                    {
                        //Der skrives udgavedato
                        cmd.CommandText = "UPDATE tbludgave SET udgavedato=@vaerdi WHERE arkiveringsverskey=@avkey AND udgave=@udgave";
                        cmd.Parameters.Clear();
                        AddParameter(cmd, "@vaerdi", StrUdgaveDato);
                        AddParameter(cmd, "@udgave", Udgave);
                        AddParameter(cmd, "@avkey", strAVKey);
                        cmd.ExecuteNonQuery();
                    }
                    
                    // The datapakketype is resolved only when the udgave does not have one yet.
                    // StrDPMaxSize must match the kapacitet of exactly one tblDataPakkeType row.
                    if (tbl.Rows[0]["datapakketypekey"].ToString() == "")
                    {
                        string strDPMaxSize_key;

                        strSQL = "SELECT * FROM tblDataPakkeType WHERE kapacitet=@kapacitet";
                        MyDataAdapter.SelectCommand.CommandText = strSQL;
                        MyDataAdapter.SelectCommand.Parameters.Clear();
                        AddParameter(MyDataAdapter.SelectCommand, "@kapacitet", StrDPMaxSize);
                        tbl.Clear();
                        // tbl is reused for the tblDataPakkeType lookup. The udgave row read above
                        // is no longer available after this Fill, which is fine because nothing
                        // below reads it again from tbl.
                        MyDataAdapter.Fill(tbl);

                        if (tbl.Rows.Count == 1)
                        {
                            strDPMaxSize_key = tbl.Rows[0]["datapakketypeKey"].ToString();
                            //Der skrives datapakkemax
                            cmd.CommandText = "UPDATE tbludgave SET datapakketypeKey=@vaerdi WHERE arkiveringsverskey=@avkey AND udgave=@udgave";
                            cmd.Parameters.Clear();
                            AddParameter(cmd, "@vaerdi", strDPMaxSize_key);
                            AddParameter(cmd, "@udgave", Udgave);
                            AddParameter(cmd, "@avkey", strAVKey);
                            cmd.ExecuteNonQuery();
                        }
                        else
                        {
                            // An unmatched or ambiguous kapacitet rolls back to RB1. Closing the
                            // connection then ends the pending transaction, so nothing from this
                            // call is kept, and the method returns without reaching Commit.
                            MyTransaction.Rollback("RB1");
                            objMyConnection.Close();
                            return "MaryUpdateDEAinfo - DatapakkeMaxSize inkorrekt " + ArkiveringsVersionID;
                        }
                    }

                    // Unlike the columns above, regelsaetkey is written every time this block
                    // runs, replacing any existing value. If StrRS matches no specid, Rows[0]
                    // throws, and the outer catch rolls back and returns the exception message.
                    strSQL = "SELECT * FROM tblregelsaet WHERE specid=@specid";
                    MyDataAdapter.SelectCommand.CommandText = strSQL;
                    MyDataAdapter.SelectCommand.Parameters.Clear();
                    AddParameter(MyDataAdapter.SelectCommand, "@specid", StrRS);
                    tbl.Clear();
                    MyDataAdapter.Fill(tbl);

                    string strRS_key = tbl.Rows[0]["regelsaetkey"].ToString();
                  
                    cmd.CommandText = "UPDATE tbludgave SET regelsaetkey=@vaerdi WHERE arkiveringsverskey=@avkey AND udgave=@udgave";
                    cmd.Parameters.Clear();
                    AddParameter(cmd, "@vaerdi", strRS_key);
                    AddParameter(cmd, "@udgave", Udgave);
                    AddParameter(cmd, "@avkey", strAVKey);
                    cmd.ExecuteNonQuery();

                }

        

                // The udgave row is re-read outside the Count == 1 block because tbl may hold
                // tblDataPakkeType or tblregelsaet rows by now, and udgavekey is needed for the
                // datapakke step.
                strSQL = "SELECT * FROM tbludgave WHERE arkiveringsverskey=@avkey AND udgave =@udgave";
                MyDataAdapter.SelectCommand.CommandText = strSQL;
                MyDataAdapter.SelectCommand.Parameters.Clear();
                AddParameter(MyDataAdapter.SelectCommand, "@avkey", strAVKey);
                AddParameter(MyDataAdapter.SelectCommand, "@udgave", Udgave);
                tbl.Clear();
                MyDataAdapter.Fill(tbl);

                string dtstrUdgaveKey = tbl.Rows[0]["udgavekey"].ToString();
                // The existence test matches all four of udgavekey, MedieID, fingeraftryk and
                // DPSize. A datapakke differing in any of them is inserted as a new row.
                strSQL = "SELECT * FROM tbldatapakke WHERE udgavekey=@udgavekey AND MedieID =@medieid AND fingeraftryk=@fingeraftryk AND DPSize = @dpsize";
                MyDataAdapter.SelectCommand.CommandText = strSQL;
                MyDataAdapter.SelectCommand.Parameters.Clear();
                AddParameter(MyDataAdapter.SelectCommand, "@udgavekey", dtstrUdgaveKey);
                AddParameter(MyDataAdapter.SelectCommand, "@medieid", MedieID);
                AddParameter(MyDataAdapter.SelectCommand, "@fingeraftryk", Fingeraftryk);
                AddParameter(MyDataAdapter.SelectCommand, "@dpsize", DPSize);
                tbl.Clear();
                MyDataAdapter.Fill(tbl);
                if (tbl.Rows.Count == 0)
                {
                    cmd.CommandText = "INSERT tbldatapakke (udgavekey,medieid,fingeraftryk,dpsize) VALUES (@udgavekey,@medieid,@fingeraftryk,@dpsize)";
                    cmd.Parameters.Clear();
                    AddParameter(cmd, "@udgavekey", dtstrUdgaveKey);
                    AddParameter(cmd, "@medieid", MedieID);
                    AddParameter(cmd, "@fingeraftryk", Fingeraftryk);
                    AddParameter(cmd, "@dpsize", DPSize);
                    cmd.ExecuteNonQuery();
                }

                // The key is then read back by medieid and udgavekey alone, and the first row
                // returned is taken.
                strSQL = "SELECT * FROM tbldatapakke WHERE medieid=@medieid AND udgavekey=@udgavekey";
                MyDataAdapter.SelectCommand.CommandText = strSQL;
                MyDataAdapter.SelectCommand.Parameters.Clear();
                AddParameter(MyDataAdapter.SelectCommand, "@medieid", MedieID);
                AddParameter(MyDataAdapter.SelectCommand, "@udgavekey", dtstrUdgaveKey);
                tbl.Clear();
                MyDataAdapter.Fill(tbl);

                string strDpKey = tbl.Rows[0]["datapakkekey"].ToString();

                // The medietypekey for StrMT is resolved before the medie lookup because it is
                // needed only if the medie row has to be inserted. An unknown StrMT makes Rows[0]
                // throw, and the catch then rolls back.
                strSQL = "SELECT medietypekey FROM tblmedietype WHERE specid =@specid";
                MyDataAdapter.SelectCommand.CommandText = strSQL;
                MyDataAdapter.SelectCommand.Parameters.Clear();
                AddParameter(MyDataAdapter.SelectCommand, "@specid", StrMT);
                tbl.Clear();
                MyDataAdapter.Fill(tbl);
                string strMT = tbl.Rows[0]["medietypekey"].ToString();

                strSQL = "SELECT * FROM tblmedie WHERE fysmid=@fysmid";
                MyDataAdapter.SelectCommand.CommandText = strSQL;
                MyDataAdapter.SelectCommand.Parameters.Clear();
                AddParameter(MyDataAdapter.SelectCommand, "@fysmid", FYSMID);
                tbl.Clear();
                MyDataAdapter.Fill(tbl);

                // A new medie row gets only fysmid, creation date, medietype and Loebenummer. An
                // existing medie row is left as it is, so its medietype is not updated from StrMT.
                if (tbl.Rows.Count == 0)
                {
                    cmd.CommandText = "INSERT tblmedie (fysmid,fysmidopretdato,medietypekey,daisyloebenummer) VALUES (@fysmid,@opretdato,@medietypekey,@loebenummer)";
                    cmd.Parameters.Clear();
                    AddParameter(cmd, "@fysmid", FYSMID);
                    AddParameter(cmd, "@opretdato", StrFYSMIDOprettelsesDato);
                    AddParameter(cmd, "@medietypekey", strMT);
                    AddParameter(cmd, "@loebenummer", Loebenummer);
                    cmd.ExecuteNonQuery();

                    // The @fysmid parameter from the lookup above is still on SelectCommand, so
                    // only the text is reset before re-reading the inserted row.
                    strSQL = "SELECT * FROM tblmedie WHERE fysmid=@fysmid";
                    MyDataAdapter.SelectCommand.CommandText = strSQL;
                    tbl.Clear();
                    MyDataAdapter.Fill(tbl);
                }

                string strMediekey = tbl.Rows[0]["mediekey"].ToString();

                strSQL = "SELECT * FROM tbldpmedie WHERE datapakkekey=@datapakkekey AND mediekey=@mediekey AND Eksemplar = @eksemplar";
                MyDataAdapter.SelectCommand.CommandText = strSQL;
                MyDataAdapter.SelectCommand.Parameters.Clear();
                AddParameter(MyDataAdapter.SelectCommand, "@datapakkekey", strDpKey);
                AddParameter(MyDataAdapter.SelectCommand, "@mediekey", strMediekey);
                AddParameter(MyDataAdapter.SelectCommand, "@eksemplar", Eksemplar);
                tbl.Clear();
                MyDataAdapter.Fill(tbl);
                // The link between datapakke and medie is unique per eksemplar. The same medie can
                // be linked to the same datapakke again under a different Eksemplar.
                if (tbl.Rows.Count == 0)
                {
                    cmd.CommandText = "INSERT tbldpmedie (datapakkekey,mediekey,eksemplar) VALUES (@datapakkekey,@mediekey,@eksemplar)";
                    cmd.Parameters.Clear();
                    AddParameter(cmd, "@datapakkekey", strDpKey);
                    AddParameter(cmd, "@mediekey", strMediekey);
                    AddParameter(cmd, "@eksemplar", Eksemplar);
                    cmd.ExecuteNonQuery();
                }


                // Only an empty string skips the batch step. A null Batch is not equal to "" and
                // so enters the block, where AddParameter sends it as an empty string.
                if (Batch != "")
                {
                    

                    strSQL = "SELECT * FROM tblbatch WHERE batchnavn=@batchnavn";
                    MyDataAdapter.SelectCommand.CommandText = strSQL;
                    MyDataAdapter.SelectCommand.Transaction = MyTransaction;
                    MyDataAdapter.SelectCommand.Parameters.Clear();
                    AddParameter(MyDataAdapter.SelectCommand, "@batchnavn", Batch);
                    DataSet BatchTable = new DataSet();
                    // A DataSet with a named table is used here, and later Fills into the same
                    // name append rows to that table.
                    MyDataAdapter.Fill(BatchTable, "tblbatch");

                    if (BatchTable.Tables["tblbatch"].Rows.Count == 0)
                    {
                        strSQL = "SELECT * FROM tblproducent WHERE navn=@navn";
                        MyDataAdapter.SelectCommand.CommandText = strSQL;
                        MyDataAdapter.SelectCommand.Parameters.Clear();
                        AddParameter(MyDataAdapter.SelectCommand, "@navn", Fabrikat);
                        DataSet ProdTable = new DataSet();
                        MyDataAdapter.Fill(ProdTable, "tblproducent");

                        // Get-or-create for the producent named by Fabrikat. After the insert, the
                        // same SELECT with its @navn parameter is filled again into the still
                        // empty table, so Rows[0] is the new row.
                        if (ProdTable.Tables["tblproducent"].Rows.Count == 0)
                        {
                            cmd.CommandText = "INSERT tblproducent (navn) VALUES (@navn)";
                            cmd.Parameters.Clear();
                            AddParameter(cmd, "@navn", Fabrikat);
                            cmd.ExecuteNonQuery();

                            MyDataAdapter.Fill(ProdTable, "tblproducent");
                        }

                        string strProdKey = ProdTable.Tables["tblproducent"].Rows[0]["producentkey"].ToString();

                        //Efter dette tilføjes batch
                        cmd.CommandText = "INSERT tblbatch (batchnavn,mediekode,leverandoer,producentkey) " + 
                        "VALUES (@batchnavn,@mediekode,@leverandoer,@producentkey)";
                        cmd.Parameters.Clear();
                        AddParameter(cmd, "@batchnavn", Batch);
                        AddParameter(cmd, "@mediekode", Mediekode);
                        AddParameter(cmd, "@leverandoer", Leverandoer);
                        AddParameter(cmd, "@producentkey", strProdKey);
                        cmd.ExecuteNonQuery();


                        strSQL = "SELECT * FROM tblbatch WHERE batchnavn=@batchnavn";
                        MyDataAdapter.SelectCommand.CommandText = strSQL;
                        MyDataAdapter.SelectCommand.Parameters.Clear();
                        AddParameter(MyDataAdapter.SelectCommand, "@batchnavn", Batch);
                        // The re-read appends into the tblbatch table, which was empty in this
                        // branch, so it holds only the inserted row.
                        MyDataAdapter.Fill(BatchTable, "tblbatch");
                    }

                    //Der ligges i batch
                    if (BatchTable.Tables["tblbatch"].Rows.Count == 1)
                    {
                        string strBatchKey = BatchTable.Tables["tblbatch"].Rows[0]["batchkey"].ToString();
                        cmd.CommandText = "UPDATE tblmedie SET batchkey =@batchkey " +
                        "WHERE fysmid= @fysmid";
                        cmd.Parameters.Clear();
                        AddParameter(cmd, "@batchkey", strBatchKey);
                        AddParameter(cmd, "@fysmid", FYSMID);
                        cmd.ExecuteNonQuery();
                    }

                }



                // Commit is the only point where the whole chain becomes visible to other
                // connections. Every early exit before it leaves nothing in the database.
                MyTransaction.Commit();
                if (objMyConnection != null)
                    objMyConnection.Close();

                return "0";
            }
            catch (Exception ex)
            {
                MyTransaction.Rollback("RB1");
                if (objMyConnection != null)
                    objMyConnection.Close();

                return "MaryUpdateDEAinfo - Fejl ved opdatering af AV info " + ArkiveringsVersionID + " " 
                    + ex.Message + " " + (ex.InnerException != null ? ex.InnerException.Message : "");
            }
        }










        /// <summary>
        /// Links the medie with this fysmid to an existing batch named batch. It never creates a
        /// batch. It returns "0" after commit, "1" when the name does not match exactly one batch
        /// row, and "-1" on an exception inside the inner try. Open and BeginTransaction failures
        /// propagate after the finally closes the connection.
        /// </summary>
        public string MaryUpdateBatch(string connectionString, string fysmid, string batch)
        {

            SqlConnection objMyConnection = new SqlConnection(connectionString);

            try
            {
                objMyConnection.Open();

                SqlTransaction MyTransaction = objMyConnection.BeginTransaction();

                MyTransaction.Save("RB1");

                try
                {
                    SqlDataAdapter MyDataAdapter = new SqlDataAdapter("", objMyConnection);

                    string strSQL = "SELECT * FROM tblbatch WHERE batchnavn=@batchnavn";
                    
                    MyDataAdapter.SelectCommand.CommandText = strSQL;
                    // Enlisting the select command is required because the connection already has
                    // a pending transaction.
                    MyDataAdapter.SelectCommand.Transaction = MyTransaction;
                    AddParameter(MyDataAdapter.SelectCommand, "@batchnavn", batch);
                    DataSet BatchTable = new DataSet();
                    MyDataAdapter.Fill(BatchTable, "tblbatch");

                    //Der ligges i batch
                    if (BatchTable.Tables["tblbatch"].Rows.Count == 1)
                    {
                        SqlCommand cmd = new SqlCommand("", objMyConnection, MyTransaction);

                        string strBatchKey = BatchTable.Tables["tblbatch"].Rows[0]["batchkey"].ToString();
                        cmd.CommandText = "UPDATE tblmedie SET batchkey =@batchkey" +
                            " WHERE fysmid= @fysmid";
                        AddParameter(cmd, "@batchkey", strBatchKey);
                        AddParameter(cmd, "@fysmid", fysmid);
                        // The update count is not checked, so an unknown fysmid still commits and
                        // returns "0".
                        cmd.ExecuteNonQuery();
                        MyTransaction.Commit();

                        return "0";
                    }
                    // This return skips Commit. Closing the connection in finally ends the unused
                    // transaction.
                    return "1";
                }
                catch
                {

                    MyTransaction.Rollback("RB1");

                    return "-1";
                }
            }
            finally
            {
                if (objMyConnection != null)
                    objMyConnection.Close();
            }



        }


        /// <summary>
        /// Lists every distinct combination of avid, udgave, fysmid and ISO_MD5 for medie of the
        /// given avid that sit in the magasin row whose aeske is 'SB'. The list is sorted by avid,
        /// udgave and fysmid. It returns an empty list when nothing matches and null on any
        /// exception, including a failed Open.
        /// </summary>
        public List<string> MaryHentSBFysmidListe(string connectionString, string AV)
        {
            SqlConnection objMyConnection = new SqlConnection(connectionString);
            SqlDataReader objMyDataReader = null;
            List<string> SBfysmids = new List<string>();

            DataTable tbl = new DataTable();

            try
            {
                objMyConnection.Open();
                SqlDataAdapter MyDataAdapter = new SqlDataAdapter("", objMyConnection);

                string strSQL = "SELECT DISTINCT tblarkiveringsvers.avid, tbludgave.udgave, tblmedie.fysmid, tblmedie.ISO_MD5 FROM tbldatapakke INNER JOIN tbldpmedie ON tbldatapakke.datapakkekey = tbldpmedie.datapakkekey INNER JOIN tblmedie ON tbldpmedie.mediekey = tblmedie.mediekey INNER JOIN tbludgave ON tbldatapakke.udgavekey = tbludgave.udgavekey INNER JOIN tblarkiveringsvers ON tbludgave.arkiveringsverskey = tblarkiveringsvers.arkiveringsverskey INNER JOIN tblmagasin ON tblmagasin.magasinkey = tblmedie.magasinkey WHERE tblarkiveringsvers.avid = @av AND tblmagasin.aeske ='SB' ORDER BY avid, udgave, fysmid";

                MyDataAdapter.SelectCommand.CommandText = strSQL;
                AddParameter(MyDataAdapter.SelectCommand, "@av", AV);
                MyDataAdapter.Fill(tbl);

                if (tbl.Rows.Count > 0)
                {
                    foreach (DataRow r in tbl.Rows)
                    {
                        // Columns are joined with ";". A NULL column adds nothing through string
                        // concatenation with DBNull, so avid AV7, udgave 2, fysmid F1 with no
                        // ISO_MD5 gives "AV7;2;F1;".
                        SBfysmids.Add(r[0] + ";" + r[1] + ";" + r[2] + ";" + r[3]);
                    }
                }
            }
            catch
            {
                SBfysmids = null;
            }
            finally
            {
                if (objMyDataReader != null)
                    objMyDataReader.Close();

                if (objMyConnection != null)
                    objMyConnection.Close();
            }

            return SBfysmids;
        }
    }
}
