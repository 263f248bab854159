/*
 * Backs the PIS/COFINS taxation edit screen by exposing each field of the TributacaoPISCOFINSDTO
 * entity as a bindable property, with CST codes shown as enum description strings and converted
 * back when assigned. The constructor builds the four CST choice lists, and Loaded picks defaults
 * for new records. Each CST, rate or base setter writes to the entity first and then regenerates
 * Descricao from it, so the description follows the latest field values.
 */
using Dominio.DTO;
using Dominio.Enumerations;
using Dominio.Extensions;
using Dominio.Interface;
using Single.Extensions;
using EnumExtensions = Single.Extensions.EnumExtensions;
using Single.Services;
using System.Collections.Generic;
using System.Linq;

namespace Single.ViewModel
{
    public class CadastroTributacaoPISCOFINSViewModel : CadastroBaseViewModel<TributacaoPISCOFINSDTO>
    {
        public CadastroTributacaoPISCOFINSViewModel(ISessionService session) : base(session)
        {
            // CST codes are split by numeric value: values below 50 feed the output (Saida) lists
            // and values of 50 or above feed the input (Entrada) lists. For example, a code of 49
            // goes to ListaCstPISSaida and a code of 50 goes to ListaCstPISEntrada. The lists hold
            // description strings, the same form the CST properties get and set.
            ListaCstPISSaida = EnumExtensions.GetEnumList<CstPIS>(typeof(CstPIS)).Where(x => (int)x < 50).Select(x => x.GetDescriptionFromEnum()).ToList();
            ListaCstPISEntrada = EnumExtensions.GetEnumList<CstPIS>(typeof(CstPIS)).Where(x => (int)x >= 50).Select(x => x.GetDescriptionFromEnum()).ToList();

            // COFINS lists use the same boundary of 50 as the PIS lists.
            ListaCstCOFINSSaida = EnumExtensions.GetEnumList<CstCOFINS>(typeof(CstCOFINS)).Where(x => (int)x < 50).Select(x => x.GetDescriptionFromEnum()).ToList();
            ListaCstCOFINSEntrada = EnumExtensions.GetEnumList<CstCOFINS>(typeof(CstCOFINS)).Where(x => (int)x >= 50).Select(x => x.GetDescriptionFromEnum()).ToList();
        }

        /// <summary>
        /// A null Entity leaves Inserting false here.
        /// </summary>
        protected override void Loaded()
        {
            SetTitle();
            Inserting = Entity?.IsNew ?? false;

            // New records get the first entry of each list as their CST. Each assignment goes
            // through its setter, so the entity is updated and Descricao is rebuilt four times.
            // These index lookups need every list to be non-empty.
            if (Inserting)
            {
                CstPISSaida = ListaCstPISSaida[0];
                CstPISEntrada = ListaCstPISEntrada[0];

                CstCOFINSSaida = ListaCstCOFINSSaida[0];
                CstCOFINSEntrada = ListaCstCOFINSEntrada[0];
            }

            // A record flagged Padrao is put into Inserting mode even when it is not new,
            // overriding the value set above.
            if (Entity.Padrao.GetValueOrDefault())
            {
                Inserting = true;
            }
        }

        /// <summary>
        /// For existing records the title is copied from Descricao at call time, so later changes
        /// to Descricao do not update it here.
        /// </summary>
        protected override void SetTitle()
        {
            if (Entity?.IsNew ?? false)
            {
                Title = "Novo Cadastro";
                return;
            }

            Title = Entity.Descricao;
        }

        /// <summary>
        /// Every other setter below assigns this with the text built by GetDescricaoPISCOFINS, so a
        /// value typed here is replaced on the next change to any CST, rate or base.
        /// </summary>
        public string Descricao
        {
            get => Entity.Descricao;
            set
            {
                Entity.Descricao = value;
                RaisePropertyChanged(nameof(Descricao));
            }
        }

        public List<string> ListaCstPISSaida { get; set; }
        /// <summary>
        /// Converts between the list's description strings and the CstPIS enum. The entity is
        /// written before Descricao is rebuilt so that the new code is included in it.
        /// </summary>
        public string CstPISSaida
        {
            get => EnumExtensions.GetDescriptionFromEnum(Entity.CstPISSaida);
            set
            {
                Entity.CstPISSaida = EnumExtensions.GetEnumFromDescription<CstPIS>(value);
                Descricao = Entity.GetDescricaoPISCOFINS();
                RaisePropertyChanged(nameof(CstPISSaida));
            }
        }

        public List<string> ListaCstCOFINSSaida { get; set; }
        public string CstCOFINSSaida
        {
            get => EnumExtensions.GetDescriptionFromEnum(Entity.CstCOFINSSaida);
            set
            {
                Entity.CstCOFINSSaida = EnumExtensions.GetEnumFromDescription<CstCOFINS>(value);
                Descricao = Entity.GetDescricaoPISCOFINS();
                RaisePropertyChanged(nameof(CstCOFINSSaida));
            }
        }

        public List<string> ListaCstPISEntrada { get; set; }
        public string CstPISEntrada
        {
            get => EnumExtensions.GetDescriptionFromEnum(Entity.CstPISEntrada);
            set
            {
                Entity.CstPISEntrada = EnumExtensions.GetEnumFromDescription<CstPIS>(value);
                Descricao = Entity.GetDescricaoPISCOFINS();
                RaisePropertyChanged(nameof(CstPISEntrada));
            }
        }

        public List<string> ListaCstCOFINSEntrada { get; set; }
        public string CstCOFINSEntrada
        {
            get => EnumExtensions.GetDescriptionFromEnum(Entity.CstCOFINSEntrada);
            set
            {
                Entity.CstCOFINSEntrada = EnumExtensions.GetEnumFromDescription<CstCOFINS>(value);
                Descricao = Entity.GetDescricaoPISCOFINS();
                RaisePropertyChanged(nameof(CstCOFINSEntrada));
            }
        }

        /// <summary>
        /// Rate and base properties follow the same order: store the value on the entity, rebuild
        /// Descricao, then raise change for the property itself.
        /// </summary>
        public decimal PISSaida
        {
            get => Entity.PISSaida;
            set
            {
                Entity.PISSaida = value;
                Descricao = Entity.GetDescricaoPISCOFINS();
                RaisePropertyChanged(nameof(PISSaida));
            }
        }

        public decimal PISEntrada
        {
            get => Entity.PISEntrada;
            set
            {
                Entity.PISEntrada = value;
                Descricao = Entity.GetDescricaoPISCOFINS();
                RaisePropertyChanged(nameof(PISEntrada));
            }
        }

        public decimal COFINSSaida
        {
            get => Entity.COFINSSaida;
            set
            {
                Entity.COFINSSaida = value;
                Descricao = Entity.GetDescricaoPISCOFINS();
                RaisePropertyChanged(nameof(COFINSSaida));
            }
        }

        public decimal COFINSEntrada
        {
            get => Entity.COFINSEntrada;
            set
            {
                Entity.COFINSEntrada = value;
                Descricao = Entity.GetDescricaoPISCOFINS();
                RaisePropertyChanged(nameof(COFINSEntrada));
            }
        }

        public decimal BcPISSaida
        {
            get => Entity.BcPISSaida;
            set
            {
                Entity.BcPISSaida = value;
                Descricao = Entity.GetDescricaoPISCOFINS();
                RaisePropertyChanged(nameof(BcPISSaida));
            }
        }

        public decimal BcPISEntrada
        {
            get => Entity.BcPISEntrada;
            set
            {
                Entity.BcPISEntrada = value;
                Descricao = Entity.GetDescricaoPISCOFINS();
                RaisePropertyChanged(nameof(BcPISEntrada));
            }
        }

        public decimal BcCOFINSSaida
        {
            get => Entity.BcCOFINSSaida;
            set
            {
                Entity.BcCOFINSSaida = value;
                Descricao = Entity.GetDescricaoPISCOFINS();
                RaisePropertyChanged(nameof(BcCOFINSSaida));
            }
        }

        public decimal BcCOFINSEntrada
        {
            get => Entity.BcCOFINSEntrada;
            set
            {
                Entity.BcCOFINSEntrada = value;
                Descricao = Entity.GetDescricaoPISCOFINS();
                RaisePropertyChanged(nameof(BcCOFINSEntrada));
            }

        }
    }
}
