using System;
using System.Data;

namespace ClassLib
{
	public interface ISQLQueryClass
	{
		/// <summary>
		/// Returns a connection index that the index-based calls, commit and rollback take.
		/// </summary>
		int BeginTransaction(string aDatabase);

        void RollBackTransaction(int aConnIndex);

        void CommitTransaction(int aConnIndex);

        object ExecuteScalar(int aConnIndex, String SQL);

        int ExecuteNonQuery(int aConnIndex, String SQL);

        object ExecuteScalar(String Database, String SQL);

        int ExecuteNonQuery(String Database, String SQL);

        DataSet Fill(String Database, String SQL);

        /// <summary>
        /// aActualCount is returned through the out parameter alongside the data set limited by
        /// MaxRecords.
        /// </summary>
        DataSet FillCheck(String Database, String aFields, String aFromWhere, int MaxRecords, out int aActualCount);

        /// <summary>
        /// Takes a separate count query so the total can be computed apart from the select.
        /// </summary>
        DataSet FillCheck(String Database, String aSelectSQL, int MaxRecords, out int aActualCount, String aCountSQL);

        /// <summary>
        /// AppName and CacheName identify where the cached result is kept.
        /// </summary>
        DataSet FillCache(String Database, String SQL, String AppName, String CacheName);

        /// <summary>
        /// Returns the number of records that would be returned based on the SQL supplied.
        /// </summary>
        /// <param name="Database">Name of the database as registered in the database services manager.</param>
        /// <param name="SQL">SQL query to get the record count from.</param>
        /// <returns>The number of records that match the provided SQL.</returns>
        int GetRecordCount(String Database, String SQL);
    }
}
