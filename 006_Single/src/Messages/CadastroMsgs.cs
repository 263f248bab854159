/*
 * Two generic message classes of identical shape. Each holds a single entity derived from
 * EntityDTO, passed to the constructor or set later. Built with the parameterless constructor,
 * Entity stays null.
 */
using Dominio.DTO;
using System;

namespace Single.Messages
{
    public class CadastroEntityMsg<T> where T : EntityDTO
    {
        public T Entity { get; set; }
        public CadastroEntityMsg() { }
        public CadastroEntityMsg(T entity) { Entity = entity; }
    }

    public class CadastroMsg<T> where T : EntityDTO
    {
        public T Entity { get; set; }
        public CadastroMsg()
        { }
        public CadastroMsg(T entity)
        {
            Entity = entity;
        }
    }
}
