/*
 * Contract for local SQLite storage of one entity type: add, update, delete, clear, find the first
 * match and list all. Each write reports success as a bool. Being IDisposable ties the
 * connection's lifetime to the service.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using SQLite;

namespace DRAREZA.Services
{
    interface IService<T> : IDisposable
    {
        #region Propriedades

        SQLiteConnection Connection { get; set; }
        #endregion

        #region Métodos

        bool Adicionar(T obj);
        bool Alterar(T obj);
        bool Deletar(T obj);
        bool DeleteAll();
        T Get(Expression<Func<T, bool>> predicate);
        IEnumerable<T> GetAll();
        #endregion
    }
}
