/*
 * Declares a parameterless callback type that returns nothing, for view-model code to invoke.
 */
using Single.ModelView;

namespace Single.ViewModel
{
    public delegate void UpdateValorDelegate();
}
