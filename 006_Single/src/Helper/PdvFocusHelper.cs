/*
 * Static shortcuts that move focus on the current MainPDV window and open or close its product
 * pop-up. Most of them go through MainPDV.THIS?. and do nothing when no window is set.
 */
using Dominio;
using Dominio.DTO;
using Dominio.Results;
using Microsoft.Extensions.Logging;
using Serilog;
using Single.View.PDV;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Single.Helper
{
    public class PdvFocusHelper
    {
        public static void FocusValorUnitario()
        {
            MainPDV.THIS?.txtValorUnitario.Focus();
        }

        public static void FocusUnidadeMedida()
        {
            MainPDV.THIS?.cbUnidade.Focus();
        }

        public static void FocusQuantidade()
        {
            MainPDV.THIS?.txtQuantidade.Focus();
        }

        public static void FocusProduto()
        {
            MainPDV.THIS?.ProdutoFocus();
        }

        public static void OpenProdutoPopUp()
        {
            MainPDV.THIS?.OpenProdutoPopUp();
        }

        public static void CloseProdutoPopUp()
        {
            // Closes the pop-up only if a window exists and the pop-up is open.
            if (MainPDV.THIS?.popUp.IsOpen == true)
            {
                MainPDV.THIS.popUp.IsOpen = false;
            }
        }

        public static bool ProdutoPopUpIsOpen()
        {
            return MainPDV.THIS.popUp.IsOpen;
        }
    }
}
