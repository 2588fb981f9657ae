/*
 * Stores data in the SQLite file LETS-App.db inside the LETSFujin folder, opening a new connection
 * for every call. CreateDB sets up the Notification and NotificationMaxNo tables, ExecuteNonQuery
 * runs one statement inside its own transaction, and ExecuteReader returns a reader that owns its
 * connection. CreateDB has to run before the other methods touch a missing file: opening a
 * connection creates an empty database file, and CreateDB would then find the file present and
 * create no tables.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Data.Common;
using System.IO;

namespace LETSApp
{
    /// <summary>
    /// Holds no state; each call rebuilds the path from Util.getPath.
    /// </summary>
    class SQLiteDBHelper
    {
        const string db_file = "LETS-App.db";

        /// <summary>
        /// SQLiteDBFile名
        /// </summary>
        /// <returns></returns>
        private String dbFilePath()
        {
            String fujinpath = Util.getPath(Const.App.LETSFujin);

            String db_path = Path.Combine(fujinpath, db_file);
            return db_path;

        }

        /// <summary>
        /// Connnection接続文字列
        /// </summary>
        /// <returns></returns>
        private string connectionString()
        {
            // Builds the same path as dbFilePath, and the connection string is just that path
            // after Data Source=, so a change to one must be matched in the other.
            String fujinpath = Util.getPath(Const.App.LETSFujin);

            string db_path = Path.Combine(fujinpath, db_file);

            return "Data Source=" + db_path;
        }

        /// <summary>
        /// SQLiteのＤＢと２つの通知情報のテーブルを作成
        /// </summary>
        public void CreateDB()
        {
            //もしファイルが存在していなければ、新しく作成する。
            if (!File.Exists(this.dbFilePath()))
            {
                // Tables are created only when the file is absent; an existing file, even one
                // without these tables, is left as it is. The two CREATE statements run outside a
                // transaction, so if the second fails the first table stays.
                using (SQLiteConnection connection =
                    new SQLiteConnection(this.connectionString()))
                {
                    connection.Open();

                    using (SQLiteCommand command =
                        new SQLiteCommand(connection))
                    {
                        // ここに書かれているとおりにテーブル作ります
                        command.CommandText =
                            @"CREATE TABLE Notification(no integer NOT NULL PRIMARY KEY, level INTEGER, expiredate DATETIME, info TEXT, url TEXT)";
                        command.ExecuteNonQuery();

                        command.CommandText =
                    @"CREATE TABLE NotificationMaxNo(no integer)";
                        command.ExecuteNonQuery();
                    }
                }
            }
        }

        /// <summary>
        /// Notification, NotificationMaxNoのＤＢ処理
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public Int32 ExecuteNonQuery(String sql, SQLiteParameter[] parameters)
        {
            Int32 result =0;
            using (SQLiteConnection connection =
                new SQLiteConnection(this.connectionString()))
            {
                connection.Open();
                // The statement is committed only after ExecuteNonQuery succeeds; if it throws,
                // the transaction is disposed without Commit and its changes are rolled back. The
                // result is the affected-row count reported by SQLite.
                using (DbTransaction transaction = connection.BeginTransaction())
                {
                    using (SQLiteCommand command =
                        new SQLiteCommand(connection))
                    {
                        command.CommandText = sql;
                        if (parameters != null)
                        {
                            command.Parameters.AddRange(parameters);
                        }
                        result = command.ExecuteNonQuery();
                    }
                    transaction.Commit();
                }
            }
            return result;
        }

       

        /// <summary>
        /// The connection is not disposed here. It closes only when the caller disposes or closes
        /// the returned reader, because of CloseConnection. When opening or executing throws, no
        /// reader is returned, so the command and the connection are disposed here.
        /// </summary>
        public SQLiteDataReader ExecuteReader(String sql, SQLiteParameter[] parameters = null)
        {
            SQLiteConnection connection =
                new SQLiteConnection(this.connectionString());
            SQLiteCommand command = new SQLiteCommand(sql, connection);
            // With the default null, the statement runs without parameters.
            if (parameters != null)
            {
                command.Parameters.AddRange(parameters);
            }
            try
            {
                connection.Open();
                return command.ExecuteReader(
                    CommandBehavior.CloseConnection);
            }
            catch (Exception)
            {
                command.Dispose();
                connection.Dispose();
                throw;
            }
        }


    }
}
