using Dominio.DTO;
using Dominio.Enumerations;
using Single.ModelView;

namespace Single.Messages
{
    /// <summary>
    /// Asks the main window to leave the application.
    /// </summary>
    public class QuitMsg { }

    /// <summary>
    /// Asks the main window to reload its open tabs.
    /// </summary>
    public class ReloadMsg { }

    /// <summary>
    /// Asks the PDV screen to reload the station, drawer and fiscal state.
    /// </summary>
    public class ReloadPdvMsg { }

    /// <summary>
    /// Sent when the connection to the server is lost.
    /// </summary>
    public class NoConnectionMsg { }

    /// <summary>
    /// Asks the payment screen to put the focus back on its save button.
    /// </summary>
    public class SavePagamentoPdvFocusMsg { }

    /// <summary>
    /// Support mode started (true) or ended (false).
    /// </summary>
    public class SuporteMsg
    {
        public SuporteMsg(bool suporte)
        {
            Suporte = suporte;
        }

        public bool Suporte { get; }
    }

    /// <summary>
    /// Opens the menu page of the given view model type with the entity loaded.
    /// </summary>
    public class OpenItemMenuViewModelMsg
    {
        public OpenItemMenuViewModelMsg(Type type, EntityDTO entity)
        {
            Type = type;
            Entity = entity;
        }

        public Type Type { get; set; }
        public EntityDTO Entity { get; set; }
    }

    /// <summary>
    /// Selects a menu item in the main window.
    /// </summary>
    public class SelectItemMenuMsg
    {
        public SelectItemMenuMsg(ItemMenu itemMenu)
        {
            ItemMenu = itemMenu;
        }

        public ItemMenu ItemMenu { get; set; }
    }

    /// <summary>
    /// Dims (true) or restores (false) the open dialogs.
    /// </summary>
    public class SetModalMsg
    {
        public SetModalMsg(bool modal)
        {
            Modal = modal;
        }

        public bool Modal { get; set; }
    }

    /// <summary>
    /// Tells the sales viewer which kind of sale to list.
    /// </summary>
    public class VisualizarVendaMsg
    {
        public VisualizarVendaMsg(TipoVendaPdv tipoVenda)
        {
            TipoVenda = tipoVenda;
        }

        public TipoVendaPdv TipoVenda { get; set; }
    }
}
