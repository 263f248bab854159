using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;
using Dominio.Enumerations;

namespace Dominio.DTO
{
    /// <summary>
    /// Base of every DTO: identity, sequential code, status and the check/selection state that
    /// screens bind to.
    /// </summary>
    public class EntityDTO : EntityIdDTO, INotifyPropertyChanged
    {
        #region Atributos

        private bool isChecked;
        private bool? isCheckedNullable;
        private bool isSelected;

        #endregion

        #region Eventos

        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// Raised when IsChecked is set, with the entity and the new value.
        /// </summary>
        public event Action<EntityDTO, bool>? Checked;

        /// <summary>
        /// Raised when IsCheckedNullable is set, with the entity and the new value.
        /// </summary>
        public event Action<EntityDTO, bool?>? CheckedNullable;

        #endregion

        #region Propriedades

        public long? Codigo { get; set; }
        public DateTime? DataCadastro { get; set; }
        public Status? Status { get; set; }
        public bool? Padrao { get; set; }

        /// <summary>
        /// An entity is new until the server has given it an Id.
        /// </summary>
        [JsonIgnore]
        public bool IsNew => Id == Guid.Empty;

        [JsonIgnore]
        public string CodigoStr => Codigo?.ToString() ?? string.Empty;

        /// <summary>
        /// Marks an empty row added only to pad a grid.
        /// </summary>
        [JsonIgnore]
        public bool Filler { get; set; }

        [JsonIgnore]
        public virtual string ToStr => ToString();

        [JsonIgnore]
        public bool IsSelected
        {
            get => isSelected;
            set
            {
                isSelected = value;
                RaisePropertyChanged();
            }
        }

        [JsonIgnore]
        public bool IsChecked
        {
            get => isChecked;
            set
            {
                isChecked = value;
                RaisePropertyChanged();
                Checked?.Invoke(this, value);
            }
        }

        [JsonIgnore]
        public bool? IsCheckedNullable
        {
            get => isCheckedNullable;
            set
            {
                isCheckedNullable = value;
                RaisePropertyChanged();
                CheckedNullable?.Invoke(this, value);
            }
        }

        #endregion

        #region Métodos Públicos

        public void RaisePropertyChanged([CallerMemberName] string? propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Sets IsChecked without raising Checked, so a handler can update a parent without
        /// cascading back.
        /// </summary>
        public void SetCheckedNonInvoke(bool value)
        {
            isChecked = value;
            RaisePropertyChanged(nameof(IsChecked));
        }

        public void SetCheckedNullableNonInvoke(bool? value)
        {
            isCheckedNullable = value;
            RaisePropertyChanged(nameof(IsCheckedNullable));
        }

        public override string ToString() => CodigoStr;

        #endregion
    }
}
