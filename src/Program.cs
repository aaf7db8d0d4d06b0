/*
 * Reads one record from a FoxPro table through the VFP OLE DB provider and prints it as JSON. An
 * optional first argument filters on ccodigop01; without it, the table's first row is printed. Any
 * exception sets exit code 1.
 */
using System;
using System.Data;
using System.Data.OleDb;
using Newtonsoft.Json;

namespace VFP_Reader
{
    class Program
    {
        static void Main(string[] args)
        {
            try
            {
                string baseFolder = Environment.CurrentDirectory;
                // The data folder is resolved from the current working directory, not the
                // executable's location, so the program must run from the folder containing
                // vfp_reader/data.
                string strConexion = @"Provider = VFPOLEDB.1; Data Source=" + baseFolder + @"/vfp_reader/data;Extended Properties=dBASE IV;User ID=Admin;Password=";

                OleDbConnection X_OleDb_Conexion = new OleDbConnection();
                X_OleDb_Conexion.ConnectionString = strConexion;
                X_OleDb_Conexion.Open();

                string strQuery = @"Select cnombrep01, ccontrol01 from MGW10005.dbf";
                if (args.Length > 0)
                {
                    strQuery = strQuery + @" where ccodigop01 = ?";
                }
                OleDbDataAdapter myAdapter = new OleDbDataAdapter(strQuery, X_OleDb_Conexion);
                if (args.Length > 0)
                {
                    // OLE DB binds `?` placeholders by position, so this name is not matched
                    // against the query.
                    myAdapter.SelectCommand.Parameters.AddWithValue("ccodigop01", args[0]);
                }
                DataSet myDataSet = new DataSet();
                myAdapter.Fill(myDataSet);
                // Only the first row of the first table is serialized; when no record matches,
                // Rows[0] throws and the catch block catches it, so nothing is printed.
                var jsonString = JsonConvert.SerializeObject(myDataSet.Tables[0].Rows[0]);

                Console.WriteLine(jsonString);

                X_OleDb_Conexion.Close();
            }
            catch(Exception)
            {
                // Callers see failure only through the exit code, because the exception details
                // are discarded.
                Environment.ExitCode = 1;
            }
            

        }
    }
}
