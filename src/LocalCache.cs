/*
 * Keeps a SQLite table of read feed items per user feed, in a database file under the personal
 * documents folder. Construction creates the file and table if missing and then empties the table,
 * so marks written before any construction are gone afterwards. The public methods turn both GUIDs
 * into strings and hand SQL with @p0/@p1 placeholders to two helpers. Each helper opens a fresh
 * connection per call under the instance's lock, binds the values by position and closes the
 * connection.
 */
using System;
using Android.Util;
using Newtonsoft.Json;
using System.IO;
using MemoryCache;
using Mono.Data.Sqlite;

namespace Telmezo.Droid
{
    public class LocalCache
    {
        private string dbPath
        {
            get
            {

                return System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "TelmezoLocalCache.db3");
            }
        }
        /// <summary>
        /// Lazy builds one shared instance on first use of Instance; the constructor is still
        /// public, and each call to it clears the table.
        /// </summary>
        private static readonly Lazy<LocalCache> lazy = new Lazy<LocalCache>(() => new LocalCache());

        public static LocalCache Instance { get { return lazy.Value; } }

        /// <summary>
        /// Serializes database access for this instance only.
        /// </summary>
        private object locker = new object();

        public LocalCache()
        {

            if (!File.Exists(dbPath))
            {
                SqliteConnection.CreateFile(dbPath);
                Android.Util.Log.Debug("Telmezo", "Cache database created at " + dbPath);
            }
            else
            {
                Android.Util.Log.Debug("Telmezo", "Cache database already exists at " + dbPath);
            }

            using var connection = new SqliteConnection("Data Source=" + dbPath);

            var commands = new[]
            {
                "CREATE TABLE IF NOT EXISTS [FeedItemReads] (UserFeedID text, FeedItemID text, DateRead datetime default current_timestamp);",
            };

            connection.Open();

            foreach (var command in commands)
            {
                using (SqliteCommand c = connection.CreateCommand())
                {
                    c.CommandText = command;
                    c.ExecuteNonQuery();
                }
            }

            connection.Close();

            // Runs after the table exists; a DELETE before CREATE would fail on a new database.
            ClearFeedItemReads();
        }

        /// <summary>
        /// No uniqueness is enforced, so marking the same pair twice stores two rows;
        /// IsFeedItemRead still answers true and RemoveFeedItemRead deletes both.
        /// </summary>
        public void AddFeedItemRead(Guid UserFeedID, Guid FeedItemID)
        {
            string query = "INSERT INTO FeedItemReads (UserFeedID, FeedItemID) VALUES (@p0, @p1)";
            // Guid.ToString gives the same hyphenated form on every call, so stored and queried
            // strings match.
            ExecuteNonQuery(query, UserFeedID.ToString(), FeedItemID.ToString());
        }

        public bool RemoveFeedItemRead(Guid UserFeedID, Guid FeedItemID)
        {
            string query = "DELETE FROM FeedItemReads WHERE UserFeedID = @p0 AND FeedItemID = @p1";
            var result = ExecuteNonQuery(query, UserFeedID.ToString(), FeedItemID.ToString());
            // ExecuteNonQuery reports rows deleted; any count above zero, such as 2 for a
            // duplicated mark, yields true.
            if (result > 0)
            {
                return true;
            }
            else
                return false;
        }

        public bool IsFeedItemRead(Guid UserFeedID, Guid FeedItemID)
        {
            string query = "SELECT COUNT(*) FROM FeedItemReads WHERE UserFeedID = @p0 AND FeedItemID = @p1";

            // COUNT(*) always returns one row, so the scalar here is never null.
            var result = ExecuteScalarInt(query, UserFeedID.ToString(), FeedItemID.ToString());
            if (result > 0)
            {
                return true;
            }
            else
                return false;
        }

        public void ClearFeedItemReads()
        {
            string query = "DELETE FROM FeedItemReads";

            ExecuteNonQuery(query);
        }

        private void AddParameters(SqliteCommand command, object[] values)
        {
            if (values == null)
                return;

            for (int i = 0; i < values.Length; i++)
            {
                var parameter = command.CreateParameter();
                parameter.ParameterName = "@p" + i;
                parameter.Value = values[i];
                command.Parameters.Add(parameter);
            }
        }

        private int ExecuteNonQuery(string query, params object[] values)
        {

            int result = 0;

            // The connection opens and closes inside the lock, so two calls on this instance never
            // hold connections at once.
            lock (locker)
            {

                using var connection = new SqliteConnection("Data Source=" + dbPath);

                connection.Open();

                using (var command = connection.CreateCommand())
                {

                    command.CommandText = query;
                    AddParameters(command, values);

                    result = command.ExecuteNonQuery();
                }

                connection.Close();
            }

            return result;
        }

        private int ExecuteScalarInt(string query, params object[] values)
        {
            int result = 0;

            lock (locker)
            {

                using var connection = new SqliteConnection("Data Source=" + dbPath);

                connection.Open();

                using (var command = connection.CreateCommand())
                {

                    command.CommandText = query;
                    AddParameters(command, values);

                    // SQLite returns COUNT as a 64-bit integer, which Convert.ToInt32 narrows.
                    result = Convert.ToInt32(command.ExecuteScalar());
                }

                connection.Close();
            }

            return result;
        }
    }
}
