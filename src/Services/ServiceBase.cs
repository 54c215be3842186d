/*
 * Generic SQLite repository. Each instance opens its own connection to the app's database file
 * under local application data and creates the table for T when it is missing. Every operation
 * catches all exceptions and reports failure as false, default or null instead of throwing, so
 * callers must check return values. Dispose closes the connection.
 */
using SQLite;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;

namespace DRAREZA.Services
{
    public class ServiceBase<T> : IService<T> where T : class, new()
    {
        #region Propriedades

        public SQLiteConnection Connection { get; set; }
        #endregion

        #region Construtores

        public ServiceBase()
        {
            // The second argument is sqlite-net's storeDateTimeAsTicks flag. CreateTable leaves an
            // existing table in place and adds columns for new properties.
            Connection = new SQLiteConnection(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "sisandapp.db3"), true);
            Connection.CreateTable<T>();
        }
        #endregion

        #region Métodos

        /// <summary>
        /// InsertOrReplace overwrites a row whose primary key already exists instead of failing.
        /// That replacement depends on T declaring a primary key.
        /// </summary>
        public bool Adicionar(T obj)
        {
            try
            {
                Connection.InsertOrReplace(obj);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The row count Update returns is ignored, so a call that matches no row still returns
        /// true.
        /// </summary>
        public bool Alterar(T obj)
        {
            try
            {
                Connection.Update(obj);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool Deletar(T obj)
        {
            try
            {
                Connection.Delete(obj);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Removes every row of T's table, such as clearing the stored user.
        /// </summary>
        public bool DeleteAll()
        {
            try
            {
                Connection.DeleteAll<T>();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the first row matching the predicate, or null when none matches. A predicate
        /// sqlite-net cannot translate to SQL throws and also yields null.
        /// </summary>
        public T Get(Expression<Func<T, bool>> predicate)
        {
            try
            {
                return Connection.Table<T>().Where(predicate).FirstOrDefault();
            }
            catch (Exception)
            {
                return default(T);
            }
        }

        /// <summary>
        /// Returns the lazy table query, so rows are read only when the caller enumerates it, after
        /// this try block has returned.
        /// </summary>
        public IEnumerable<T> GetAll()
        {
            try
            {
                return Connection.Table<T>();
            }
            catch (Exception)
            {
                return null;
            }
        }

        public void Dispose() => Connection.Dispose();
        #endregion
    }
}
