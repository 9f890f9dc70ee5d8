//// Stand-in for the maker's Core.Repository library, which no registry serves: a plain ADO.NET
//// repository through DbProviderFactories, written from what codPlanCodeRepository and the service call.
#region Using Directives

using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Reflection;

#endregion

namespace Core.Repository
{
    /// <summary>
    /// Generic ADO.NET repository: the subclass writes the SQL, this class binds every public
    /// property of T as @Name and runs it, each call on a connection of its own.
    /// </summary>
    public abstract class GenericADORepository<T> : IDisposable where T : new()
    {
        #region 宣告區
        private readonly string _connectionString;
        private readonly DbProviderFactory _factory;
        private static readonly PropertyInfo[] _properties = typeof(T).GetProperties();
        #endregion

        #region 建構子
        protected GenericADORepository(string pConnectionString, string pProviderName)
        {
            _connectionString = pConnectionString;
            _factory = DbProviderFactories.GetFactory(pProviderName);
        }
        #endregion

        #region SQL
        protected abstract string SelectSQL();

        protected abstract string SelectAnySQL(string pSELECT, string pWHERE, string pORDER);

        protected abstract string InsertSQL();

        protected abstract string DeleteSQL(string pWHERE);

        protected abstract string UpdateSQL(string pSET, string pWHERE);
        #endregion

        #region 公用方法
        public IQueryable<T> SelectData(T pDataModel)
        {
            return Read(SelectSQL(), pDataModel);
        }

        public IQueryable<T> SelectAnyData(string pSELECT, string pWHERE, string pORDER, T pDataModel)
        {
            return Read(SelectAnySQL(pSELECT, pWHERE, pORDER), pDataModel);
        }

        public int InsertData(IEnumerable<T> pDataModels)
        {
            return Execute(InsertSQL(), pDataModels);
        }

        public int UpdateData(IEnumerable<T> pDataModels)
        {
            return Execute(UpdateSQL("", ""), pDataModels);
        }

        public int DeleteData(IEnumerable<T> pDataModels)
        {
            return Execute(DeleteSQL(""), pDataModels);
        }

        public int DeleteData(T pDataModel)
        {
            return DeleteData(new[] { pDataModel });
        }

        public void Dispose()
        {
            //// Each call closes its own connection; nothing is held between calls.
        }
        #endregion

        #region 私用方法
        private DbConnection OpenConnection()
        {
            DbConnection connection = _factory.CreateConnection();
            connection.ConnectionString = _connectionString;
            connection.Open();
            return connection;
        }

        private static DbCommand CreateCommand(DbConnection pConnection, string pSQL, T pDataModel)
        {
            DbCommand command = pConnection.CreateCommand();
            command.CommandText = pSQL;
            if (pDataModel != null)
            {
                foreach (PropertyInfo property in _properties)
                {
                    DbParameter parameter = command.CreateParameter();
                    parameter.ParameterName = "@" + property.Name;
                    parameter.Value = property.GetValue(pDataModel) ?? DBNull.Value;
                    command.Parameters.Add(parameter);
                }
            }
            return command;
        }

        /// <summary>
        /// Reads every row into a list once; the caller may change the objects and hand them back.
        /// </summary>
        private IQueryable<T> Read(string pSQL, T pDataModel)
        {
            List<T> result = new List<T>();
            using (DbConnection connection = OpenConnection())
            using (DbCommand command = CreateCommand(connection, pSQL, pDataModel))
            using (DbDataReader reader = command.ExecuteReader())
            {
                PropertyInfo[] columns = Enumerable.Range(0, reader.FieldCount).Select(i => typeof(T).GetProperty(reader.GetName(i))).ToArray();
                while (reader.Read())
                {
                    T item = new T();
                    for (int i = 0; i < columns.Length; i++)
                    {
                        columns[i]?.SetValue(item, reader.IsDBNull(i) ? null : reader.GetValue(i));
                    }
                    result.Add(item);
                }
            }
            return result.AsQueryable();
        }

        private int Execute(string pSQL, IEnumerable<T> pDataModels)
        {
            int totalCount = 0;
            using (DbConnection connection = OpenConnection())
            {
                foreach (T item in pDataModels)
                {
                    using (DbCommand command = CreateCommand(connection, pSQL, item))
                    {
                        totalCount += command.ExecuteNonQuery();
                    }
                }
            }
            return totalCount;
        }
        #endregion
    }
}
