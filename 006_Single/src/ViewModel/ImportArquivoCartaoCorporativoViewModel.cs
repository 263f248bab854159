/*
 * Shows a corporate card invoice filtered to the cards registered for one corporate card and
 * closes the dialog on confirmation. SetFatura keeps only the invoice cards whose Final matches a
 * registered item, copies each match's Pessoa onto it and removes the rest from the invoice
 * itself. It then fills the bound properties. OkCommand only sends a close message, which another
 * component receives.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Dominio.DTO;
using Single.Messages;
using Single.Model;
using Single.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Single.ViewModel
{
    public class ImportArquivoCartaoCorporativoViewModel : ViewModelBase
    {
        private FaturaCartaoCorporativo fatura;
        private ObservableCollection<CartaoCorporativoFatura> cartoes;
        private string cartao;
        private DateTime? data;

        public ImportArquivoCartaoCorporativoViewModel(ISessionService session) : base(session)
        {
            OkCommand = new RelayCommand(Ok);
        }

        public RelayCommand OkCommand { get; set; }

        private void Ok()
        {
            // Closing goes through the default weak-reference messenger, so this view model needs
            // no handle to the dialog.
            WeakReferenceMessenger.Default.Send(new CloseSearhDialogMsg());
        }

        /// <summary>
        /// Mutates the passed fatura: with invoice finals 1234 and 5678 and one registered item
        /// 1234, card 5678 is removed from fatura.Cartoes and 1234 gets that item's Pessoa.
        /// </summary>
        public void SetFatura(CartaoCorporativoDTO cartaoCorporativo, FaturaCartaoCorporativo fatura)
        {
            var cartoesAdicionados = fatura.Cartoes.Where(x => cartaoCorporativo.Itens.Any(y => y.Final == x.Final)).ToList();
            foreach (var cartao in cartoesAdicionados)
            {
                // If several items share a Final, the first item's Pessoa is used.
                cartao.Pessoa = cartaoCorporativo?.Itens?.FirstOrDefault(x => x.Final == cartao.Final)?.Pessoa;
            }

            // Non-matching cards are gathered first and removed in a later loop, so fatura.Cartoes
            // is not changed while it is being enumerated.
            var cartoesIncorretos = new List<CartaoCorporativoFatura>();
            foreach (var cartao in fatura.Cartoes)
            {
                if (!cartoesAdicionados.Any(x => x.Final == cartao.Final))
                {
                    cartoesIncorretos.Add(cartao);
                }
            }

            foreach (var item in cartoesIncorretos)
            {
                fatura.Cartoes.Remove(item);
            }

            Fatura = fatura;
            Cartao = cartaoCorporativo.Descricao;
            Data = fatura.Data;
            // Holds the same card objects that remain in Fatura.Cartoes, so edits through either
            // collection affect the same cards.
            Cartoes = new ObservableCollection<CartaoCorporativoFatura>(cartoesAdicionados);
        }

        public FaturaCartaoCorporativo Fatura
        {
            get { return fatura; }
            set
            {
                fatura = value;
                RaisePropertyChanged("Fatura");
            }
        }

        public ObservableCollection<CartaoCorporativoFatura> Cartoes
        {
            get { return cartoes; }
            set
            {
                cartoes = value;
                RaisePropertyChanged("Cartoes");
            }
        }

        public string Cartao
        {
            get { return cartao; }
            set
            {
                cartao = value;
                RaisePropertyChanged("Cartao");
            }
        }

        public DateTime? Data
        {
            get { return data; }
            set
            {
                data = value;
                RaisePropertyChanged("Data");
            }
        }
    }
}
