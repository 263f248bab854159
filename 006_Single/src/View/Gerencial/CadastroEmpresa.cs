/*
 * View for EmpresaDTO records built on CadastroBase; the dialog flag, false by default, is stored
 * before SetDataContext runs.
 */
using System.Windows;
using System.Windows.Controls;
using Dominio.DTO;
using Single.Controls;
using Single.ViewModel;

namespace Single.View.Gerencial {
public partial class CadastroEmpresa : CadastroBase<EmpresaDTO> {
    public CadastroEmpresa() : this(false) { }
    public CadastroEmpresa(bool dialog) {
        this.InitializeComponent();
        this._dialog = dialog;
        SetDataContext();
    }

}
}
