/*
 * Message holding one entity of a type derived from EntityDTO. The parameterless constructor
 * leaves Entity null.
 */
using Dominio.DTO;
using System;

namespace Single.Messages
{
    public class CadastroDialogEntityMsg<T> where T : EntityDTO
    {
        public T Entity { get; set; }
        public CadastroDialogEntityMsg() { }
        public CadastroDialogEntityMsg(T entity) { Entity = entity; }
    }
}
