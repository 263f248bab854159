/*
 * Defines the enums that the DTOs and screens use. Most members carry a Portuguese [Description]
 * text, and EnumExtensions.GetDescriptionEnum returns it for display; members without one show
 * their name, and values matching no member show their number. Explicit values fix each member's
 * number regardless of order, while implicit ones count from 0 in declaration order, so inserting
 * a member renumbers every later one. EnumExtensions.GetListEnum goes through Enum.GetValues,
 * which sorts by value, not by declaration order. An enum with no 0 member still gives 0 to any
 * field left unset.
 */
using System.ComponentModel;

namespace Dominio.Enumerations
{

    /// <summary>
    /// Single member, Itaucard, at 0, so it is also what an unset field of this type holds.
    /// </summary>
    public enum AdministradoraCartaoCorporativo
    {
        [Description("Itaucard")]
        Itaucard
    }

    /// <summary>
    /// Explicit values out of declaration order, so GetListEnum returns VISA 1, MASTERCARD 2, AMEX
    /// 3, SOROCRED 4, DINERS 5, ELO 6, HIPERCARD 7, AURA 8, DISCOVER 14, GOODCARD 15, JCB 18,
    /// VALECARD 24, VR 26, CREDSYSTEM 99. No member is 0, so an unset value displays as "0".
    /// </summary>
    public enum BandeiraCartao
    {
        [Description("American Express")]
        AMEX = 3,
        [Description("Aura")]
        AURA = 8,
        [Description("Credsystem")]
        CREDSYSTEM = 99,
        [Description("Diners Club")]
        DINERS = 5,
        [Description("Discover")]
        DISCOVER = 14,
        [Description("Elo")]
        ELO = 6,
        [Description("GoodCard")]
        GOODCARD = 15,
        [Description("Hipercard")]
        HIPERCARD = 7,
        [Description("JCB")]
        JCB = 18,
        [Description("Mastercard")]
        MASTERCARD = 2,
        [Description("Sorocred")]
        SOROCRED = 4,
        [Description("ValeCard")]
        VALECARD = 24,
        [Description("Visa")]
        VISA = 1,
        [Description("VR")]
        VR = 26
    }

    /// <summary>
    /// Implicit values: Financeiro 0, Movimento 1.
    /// </summary>
    public enum ChartCategory
    {
        [Description("Financeiro")]
        Financeiro,
        [Description("Movimento")]
        Movimento
    }

    /// <summary>
    /// Only SimplesNacional, fixed at 1. An unset field holds 0, and GetDescriptionEnum returns "0"
    /// for it because no field carries that value.
    /// </summary>
    public enum CodigoRegimeTributario
    {
        [Description("Simples Nacional")]
        SimplesNacional = 1
    }

    /// <summary>
    /// AVista is 0 and APrazo 1 implicitly, the same numbers IndicadorPagamento sets explicitly. A
    /// cast between the two therefore maps "À vista" to "À vista".
    /// </summary>
    public enum CondicaoPagamento
    {
        [Description("À Vista")]
        AVista,
        [Description("A Prazo")]
        APrazo
    }

    /// <summary>
    /// Each value equals the CST number in its description. CstPIS has the same members and
    /// numbers, so a cast between them keeps 49 or 99.
    /// </summary>
    public enum CstCOFINS
    {
        [Description("49 - Outras operações de saída")]
        OutrasOperacoes_49 = 49,
        [Description("99 - Outras operações")]
        Outros_99 = 99
    }

    /// <summary>
    /// Each value is the code at the start of its description. The three-digit codes 101 to 900
    /// carry Simples Nacional descriptions and the two-digit ones from 0 to 90 do not, and
    /// TributacaoICMSDTO uses this one type for both its Csosn and Cst properties. GetListEnum
    /// follows value order: TribIntegralmente_00 (0) first, then ST_02 through ST_90, then 101
    /// through 900.
    /// </summary>
    public enum CstICMS
    {
        [Description("101 - Tributada pelo Simples Nacional com permissão de crédito")]
        EmbutidoSimples_101 = 101,
        [Description("102 - Tributada pelo Simples Nacional sem permissão de crédito")]
        EmbutidoSimples_102 = 102,
        [Description("103 - Isenção do ICMS no Simples Nacional para faixa de receita bruta")]
        EmbutidoSimples_103 = 103,
        [Description("201 - Tributada pelo Simples Nacional com permissão de crédito e com cobrança do ICMS por substituição tributária")]
        EmbutidoSimples_201 = 201,
        [Description("202 - Tributada pelo Simples Nacional sem permissão de crédito e com cobrança do ICMS por substituição tributária")]
        EmbutidoSimples_202 = 202,
        [Description("203 - Isenção do ICMS no Simples Nacional para faixa de receita bruta e com cobrança do ICMS por substituição tributária")]
        EmbutidoSimples_203 = 203,
        [Description("300 - Imune")]
        EmbutidoSimples_300 = 300,
        [Description("400 - Não tributada pelo Simples Nacional")]
        EmbutidoSimples_400 = 400,
        [Description("500 - ICMS cobrado anteriormente por substituição tributária ou por antecipação")]
        EmbutidoSimples_500 = 500,
        [Description("900 - Outros")]
        EmbutidoSimples_900 = 900,
        /// <summary>
        /// Stored as 2; only the description keeps the leading zero of "02".
        /// </summary>
        [Description("02 - Tributação monofásica própria sobre combustíveles")]
        ST_02 = 2,
        [Description("10 - Tributada e com cobrança do ICMS por substituição tributária")]
        ST_10 = 10,
        [Description("15 - Tributação monofásica própria e com responsabilidade pela retenção sobre combustíveis")]
        ST_15 = 15,
        [Description("20 - Com redução de base de cálculo")]
        ST_20 = 20,
        [Description("30 - Isenta ou não tributada e com cobrança do ICMS por substituição tributária")]
        ST_30 = 30,
        [Description("40 - Isenta")]
        ST_40 = 40,
        [Description("41 - Não tributada")]
        ST_41 = 41,
        [Description("50 - Suspensão")]
        ST_50 = 50,
        [Description("51 - Diferimento")]
        ST_51 = 51,
        [Description("53 - Tributação monofásica sobre combustíveis com recolhimento diferido")]
        ST_53 = 53,
        [Description("60 - ICMS cobrado anteriormente por substituição tributária")]
        ST_60 = 60,
        [Description("61 - Tributação monofásica sobre combustíveis cobrada anteriormente")]
        ST_61 = 61,
        [Description("70 - Com redução de base de cálculo e cobrança do ICMS por substituição tributária")]
        ST_70 = 70,
        [Description("90 - Outras")]
        ST_90 = 90,
        /// <summary>
        /// Value 0, so it is the default of any unset CstICMS; the four code properties of a new
        /// TributacaoICMSDTO all read "00 - Tributada integralmente".
        /// </summary>
        [Description("00 - Tributada integralmente")]
        TribIntegralmente_00 = 0
    }

    /// <summary>
    /// Only 49 and 99. A new TributacaoIPIDTO's CstEntrada and CstSaida hold 0, which
    /// GetDescriptionEnum shows as "0".
    /// </summary>
    public enum CstIPI
    {
        [Description("49 - Outras entradas")]
        OutrasEntradas_49 = 49,
        [Description("99 - Outras saídas")]
        Outros_99 = 99
    }

    /// <summary>
    /// Mirrors CstCOFINS member for member and number for number.
    /// </summary>
    public enum CstPIS
    {
        [Description("49 - Outras operações de saída")]
        OutrasOperacoes_49 = 49,
        [Description("99 - Outras operações")]
        Outros_99 = 99
    }

    /// <summary>
    /// Implicit values run from ApenasMovimento 0 to Transferencia 38 in declaration order, and
    /// GetListEnum keeps that order because it sorts by value. Adding a member anywhere but the end
    /// renumbers those after it.
    /// </summary>
    public enum EntidadeRelatorio
    {
        [Description("Apenas movimento")]
        ApenasMovimento,
        [Description("Apenas serviço")]
        ApenasServico,
        [Description("Bens")]
        Bens,
        [Description("Boleto")]
        Boleto,
        [Description("Caixa")]
        Caixa,
        [Description("Carteira")]
        Carteira,
        [Description("Cliente")]
        Cliente,
        [Description("Contrato")]
        Contrato,
        [Description("Controle de documentação")]
        ControleDocumentacao,
        [Description("DANFE")]
        DANFE,
        [Description("Destinatários de e-mails")]
        DestinatariosEmails,
        [Description("Estoque")]
        Estoque,
        [Description("Fatura")]
        Fatura,
        [Description("Fatura de cartão corporativo")]
        FaturaCartaoCorporativo,
        [Description("Folha")]
        Folha,
        [Description("Fornecedor")]
        Fornecedor,
        [Description("Funcionário")]
        Funcionario,
        [Description("Parcela de título")]
        ItemTitulo,
        [Description("Lançamento financeiro")]
        LancamentoFinanceiro,
        [Description("Livro de registro de entradas e saídas")]
        LivroRegistroEntradaSaida,
        [Description("Manifestação do destinatário")]
        ManifestacaoDestinatario,
        [Description("Movimento")]
        Movimento,
        [Description("Movimento fiscal")]
        MovimentoFiscal,
        [Description("Mútuo")]
        Mutuo,
        [Description("NFS-e interna")]
        NFSeInterno,
        [Description("Lista de NFS-e")]
        NFSeLIst,
        [Description("NFS-e modelo 01")]
        NFSeModelo01,
        [Description("NF-e")]
        NFe,
        [Description("NFC-e")]
        Nfce,
        [Description("Nota de prestação de serviço")]
        NotaPrestacaoServico,
        [Description("Ordem de serviço")]
        ORDEM_SERVICO,
        [Description("Orçamento")]
        Orcamento,
        [Description("Pedido de compra")]
        PedidoCompra,
        [Description("Produto")]
        Produto,
        [Description("Reajuste")]
        Reajuste,
        [Description("Serviço")]
        Servico,
        [Description("Sócio")]
        Socio,
        [Description("Título")]
        Titulo,
        [Description("Transferência")]
        Transferencia
    }

    /// <summary>
    /// Explicit, rising values that skip numbers (2, 4, 7, 12 … 99), so GetListEnum keeps
    /// declaration order. Each description opens with the member's name, except Outros. No member
    /// is 0.
    /// </summary>
    public enum EspecieDocumentoBoleto
    {
        [Description("DM - Duplicata mercantil")]
        DM = 2,
        [Description("DS - Duplicata de serviço")]
        DS = 4,
        [Description("LC - Letra de câmbio")]
        LC = 7,
        [Description("NP - Nota promissória")]
        NP = 12,
        [Description("NS - Nota de seguro")]
        NS = 16,
        [Description("RC - Recibo")]
        RC = 17,
        [Description("FAT - Fatura")]
        FAT = 18,
        [Description("ND - Nota de débito")]
        ND = 19,
        [Description("AP - Apólice de seguro")]
        AP = 20,
        [Description("ME - Mensalidade escolar")]
        ME = 21,
        [Description("PC - Parcela de consórcio")]
        PC = 22,
        [Description("NF - Nota fiscal")]
        NF = 23,
        [Description("DD - Documento de dívida")]
        DD = 24,
        [Description("CC - Cartão de crédito")]
        CC = 31,
        [Description("BDP - Boleto de proposta")]
        BDP = 32,
        [Description("Outros")]
        Outros = 99
    }

    /// <summary>
    /// Only Exigivel, at 1; an unset field holds 0 and displays as "0".
    /// </summary>
    public enum ExigibilidadeIss
    {
        [Description("Exigível")]
        Exigivel = 1
    }

    /// <summary>
    /// No descriptions, so display gives the names Csv and Imagem.
    /// </summary>
    public enum FileType
    {
        Csv,
        Imagem
    }

    /// <summary>
    /// Single member at 1; 0 is unnamed.
    /// </summary>
    public enum FinalidadeEmissaoNfe
    {
        [Description("NF-e normal")]
        Normal = 1
    }

    /// <summary>
    /// Explicit 0 to 5 in order; SemDanfe, at 0, is also the value of an unset field.
    /// </summary>
    public enum FormatoImpressaoDanfe
    {
        [Description("Sem DANFE")]
        SemDanfe = 0,
        [Description("Retrato")]
        Retrato = 1,
        [Description("Paisagem")]
        Paisagem = 2,
        [Description("Simplificado")]
        Simplificado = 3,
        [Description("DANFE NFC-e")]
        DanfeNfce = 4,
        [Description("Mensagem eletrônica")]
        MensagemEletronica = 5
    }

    /// <summary>
    /// Pdf 0, Xml 1, Csv 2, Zip 3; with no descriptions, display uses the names.
    /// </summary>
    public enum FormatoRelatorio
    {
        Pdf,
        Xml,
        Csv,
        Zip
    }

    /// <summary>
    /// Producao is 1 and Homologacao 2 despite the declaration order, so GetListEnum lists Producao
    /// first. An unset value is 0 and names neither.
    /// </summary>
    public enum IdentificacaoAmbiente
    {
        [Description("Homologação")]
        Homologacao = 2,
        [Description("Produção")]
        Producao = 1
    }

    /// <summary>
    /// Explicit 1 and 2; no member is 0.
    /// </summary>
    public enum IdentificadorLocalDestinoOperacao
    {
        [Description("Operação interna")]
        DentroDoEstado = 1,
        [Description("Operação interestadual")]
        ForaDoEstado = 2
    }

    /// <summary>
    /// Only NaoIncentivador, fixed at 2; a cast from 1 or 0 gives a value that displays as its
    /// number.
    /// </summary>
    public enum IncentivoFiscal
    {
        [Description("Não")]
        NaoIncentivador = 2
    }

    /// <summary>
    /// Explicit 1, 2 and 9; the numbers in between are unnamed, so casting 3, for example, yields a
    /// value shown as "3".
    /// </summary>
    public enum IndicadorIe
    {
        [Description("Contribuinte ICMS")]
        Contribuinte = 1,
        [Description("Contribuinte isento de inscrição")]
        Isento = 2,
        [Description("Não contribuinte")]
        NaoContribuinte = 9
    }

    /// <summary>
    /// Explicit 0 and 1, matching CondicaoPagamento's implicit numbers.
    /// </summary>
    public enum IndicadorPagamento
    {
        [Description("À vista")]
        AVista = 0,
        [Description("A prazo")]
        APrazo = 1
    }

    /// <summary>
    /// Explicit 0 to 5 and then 9; NaoAplica, at 0, is the unset value.
    /// </summary>
    public enum IndicadorPresencaComprador
    {
        [Description("Não se aplica")]
        NaoAplica = 0,
        [Description("Operação presencial")]
        Presencial = 1,
        [Description("Operação não presencial, pela Internet")]
        Internet = 2,
        [Description("Operação não presencial, teleatendimento")]
        Teleatendimento = 3,
        [Description("NFC-e em operação com entrega a domicílio")]
        EntregaDomicilio = 4,
        [Description("Operação presencial, fora do estabelecimento")]
        PresencialForaEstabelecimento = 5,
        [Description("Operação não presencial, outros")]
        Outros = 9
    }

    /// <summary>
    /// One member, Assincrono, at 0, so every unset field already reads as Assincrono.
    /// </summary>
    public enum IndicadorSincronizacao
    {
        [Description("Assíncrono")]
        Assincrono = 0
    }

    /// <summary>
    /// Retido is 1 and NaoRetido 2, so GetListEnum lists Retido first; 0 is neither.
    /// </summary>
    public enum IssRetido
    {
        [Description("Não")]
        NaoRetido = 2,
        [Description("Sim")]
        Retido = 1
    }

    /// <summary>
    /// Each value is the number in the member's name, so casting CNAB240 to int gives 240 and
    /// CNAB400 gives 400.
    /// </summary>
    public enum LayoutBoleto
    {
        [Description("CNAB 240")]
        CNAB240 = 240,
        [Description("CNAB 400")]
        CNAB400 = 400
    }

    /// <summary>
    /// Explicit 0 to 3 in declaration order.
    /// </summary>
    public enum ModalidadeBaseIcms
    {
        [Description("Margem de valor agregado")]
        MargemValorAgregado = 0,
        [Description("Pauta")]
        Pauta = 1,
        [Description("Preço tabelado máximo")]
        PrecoTabeladoMaximo = 2,
        [Description("Valor da operação")]
        ValorOperacao = 3
    }

    /// <summary>
    /// Numbered apart from ModalidadeBaseIcms, so shared names differ in value: MargemValorAgregado
    /// is 0 there and 4 here, Pauta 1 and 5, ValorOperacao 3 and 6. A cast between the two enums
    /// changes the member.
    /// </summary>
    public enum ModalidadeBaseIcmsSubstituido
    {
        [Description("Preço tabelado")]
        PrecoTabelado = 0,
        [Description("Lista negativa")]
        ListaNegativa = 1,
        [Description("Lista positiva")]
        ListaPositiva = 2,
        [Description("Lista neutra")]
        ListaNeutra = 3,
        [Description("Margem de valor agregado")]
        MargemValorAgregado = 4,
        [Description("Pauta")]
        Pauta = 5,
        [Description("Valor da operação")]
        ValorOperacao = 6
    }

    /// <summary>
    /// Only 1 and 9; an unset field holds 0, outside both.
    /// </summary>
    public enum ModalidadeFrete
    {
        [Description("Por conta do destinatário (FOB)")]
        ConformeDestinatario = 1,
        [Description("Sem transporte")]
        SemTransporte = 9
    }

    /// <summary>
    /// Implicit 0 to 14 in declaration order: Dinheiro 0, Cheque 1, CartaoDeCredito 2 … Receber 13,
    /// Outros 14. CartaoDeCredito's description is just "Cartão". A member added before the end
    /// renumbers the rest.
    /// </summary>
    public enum ModalidadePagamento
    {
        [Description("Dinheiro")]
        Dinheiro,
        [Description("Cheque")]
        Cheque,
        [Description("Cartão")]
        CartaoDeCredito,
        [Description("Crédito loja")]
        CreditoLoja,
        [Description("Boleto bancário")]
        BoletoBancario,
        [Description("Pix")]
        Pix,
        [Description("Programa de fidelidade")]
        ProgramaFidelidade,
        [Description("Duplicata mercantil")]
        DuplicataMercantil,
        [Description("Carteira do cliente")]
        CarteiraCliente,
        [Description("Cartão corporativo")]
        CartaoCorporativo,
        [Description("Nota de crédito")]
        NotaDeCredito,
        [Description("Cashback")]
        CashBack,
        [Description("Crédito")]
        Credito,
        [Description("A receber")]
        Receber,
        [Description("Outros")]
        Outros
    }

    /// <summary>
    /// Each value equals the model number, so GetListEnum orders them NotaFiscal 1, NFe 55, CTe 57,
    /// MDFe 58, NFCe 65, NFSe 99, not in declaration order.
    /// </summary>
    public enum ModeloDocumentoFiscal
    {
        [Description("CT-e")]
        CTe = 57,
        [Description("MDF-e")]
        MDFe = 58,
        [Description("NFC-e")]
        NFCe = 65,
        [Description("NFS-e")]
        NFSe = 99,
        [Description("NF-e")]
        NFe = 55,
        [Description("Nota Fiscal modelo 1")]
        NotaFiscal = 1
    }

    /// <summary>
    /// Implicit 0 to 12, from Nenhum to Servicos; Nenhum, at 0, is the unset value.
    /// </summary>
    public enum Modules
    {
        [Description("Nenhum")]
        Nenhum,
        [Description("Atalhos")]
        Atalho,
        [Description("Cadastros")]
        Cadastros,
        [Description("Configurações")]
        Configuracoes,
        [Description("Estoque")]
        Estoque,
        [Description("Financeiro")]
        Financeiro,
        [Description("Fiscal")]
        Fiscal,
        [Description("Movimento")]
        Movimento,
        [Description("Navegar")]
        Navegar,
        [Description("PDV")]
        PDV,
        [Description("Relatórios")]
        Relatorios,
        [Description("Sair")]
        Sair,
        [Description("Serviços")]
        Servicos
    }

    /// <summary>
    /// Credito is 0, the value an unset non-nullable field would hold.
    /// </summary>
    public enum NaturezaCartao
    {
        [Description("Crédito")]
        Credito,
        [Description("Débito")]
        Debito
    }

    /// <summary>
    /// Explicit 0 and 1.
    /// </summary>
    public enum NaturezaMovimento
    {
        [Description("Entrada")]
        Entrada = 0,
        [Description("Saída")]
        Saida = 1
    }

    /// <summary>
    /// Implicit: PessoaFisica 0, PessoaJuridica 1, MEI 2, Empresa 3.
    /// </summary>
    public enum NaturezaPessoa
    {
        [Description("Pessoa Física")]
        PessoaFisica,
        [Description("Pessoa Jurídica")]
        PessoaJuridica,
        [Description("MEI")]
        MEI,
        [Description("Empresa")]
        Empresa
    }

    /// <summary>
    /// Explicit 0 and 1; Normal is the unset value.
    /// </summary>
    public enum OperacaoConsumidor
    {
        [Description("Normal")]
        Normal = 0,
        [Description("Consumidor final")]
        ConsumidorFinal = 1
    }

    /// <summary>
    /// Implicit 0 to 8, from Carteira to Receber; Carteira, at 0, is what
    /// TipoLancamentoFinanceiroDTO.OperacaoFinanceiraCom holds until set.
    /// </summary>
    public enum OperacaoFinanceiraCom
    {
        [Description("Carteira")]
        Carteira,
        [Description("Conta bancária")]
        ContaBancaria,
        [Description("Ambos")]
        Ambos,
        [Description("Cliente")]
        Cliente,
        [Description("Crédito")]
        Credito,
        [Description("Débito")]
        Debito,
        [Description("Exclusivo")]
        Exclusivo,
        [Description("Outros")]
        Outros,
        [Description("A receber")]
        Receber
    }

    /// <summary>
    /// Only SIM, fixed at 1.
    /// </summary>
    public enum OptanteSimplesNacional
    {
        [Description("Sim")]
        SIM = 1
    }

    /// <summary>
    /// Implicit: Manual 0, Titulo 1, Transferencia 2.
    /// </summary>
    public enum OrigemLancamentoFinanceiro
    {
        [Description("Manual")]
        Manual,
        [Description("Título")]
        Titulo,
        [Description("Transferência")]
        Transferencia
    }

    /// <summary>
    /// Only HOJE, at 0; with no description it displays as "HOJE".
    /// </summary>
    public enum PeriodoDashboard
    {
        HOJE
    }

    /// <summary>
    /// Single member at 0, so an unset field already equals it.
    /// </summary>
    public enum ProcessoEmissaoNfe
    {
        [Description("Aplicativo do contribuinte")]
        AplicativoContribuinte = 0
    }

    /// <summary>
    /// Implicit: Indefinido 0, Saatri 1, WebISS 2; an unset field reads as Indefinido.
    /// </summary>
    public enum ProvedorNfse
    {
        [Description("Indefinido")]
        Indefinido,
        [Description("Saatri")]
        Saatri,
        [Description("WebISS")]
        WebISS
    }

    /// <summary>
    /// No members, so GetListEnum returns an empty list and every value displays as its number.
    /// </summary>
    public enum ProvedorPix
    {

    }

    /// <summary>
    /// MicroempreendedorIndividual is 5 here but 4 in RegimeTributario, so a cast between the two
    /// enums changes the member.
    /// </summary>
    public enum RegimeEspecialTributacao
    {
        [Description("Microempreendedor Individual (MEI)")]
        MicroempreendedorIndividual = 5
    }

    /// <summary>
    /// Explicit 1 to 4; SimplesNacional shares the value 1 with CodigoRegimeTributario.
    /// </summary>
    public enum RegimeTributario
    {
        [Description("Simples Nacional")]
        SimplesNacional = 1,
        [Description("Lucro Presumido")]
        LucroPresumido = 2,
        [Description("Lucro Real")]
        LucroReal = 3,
        [Description("Microempreendedor Individual (MEI)")]
        MicroempreendedorIndividual = 4
    }

    /// <summary>
    /// Only Tomador, at 1.
    /// </summary>
    public enum ResponsavelRetencao
    {
        [Description("Tomador")]
        Tomador = 1
    }

    public enum SearchEntityStatus
    {
        [Description("Ativos")]
        Ativo,
        [Description("Inativos")]
        Inativo,
        [Description("Todos")]
        Todos
    }

    /// <summary>
    /// NaoRecebido, NaoProcessado and Concluido carry the ABRASF codes of the lot situation (1, 2, 4),
    /// so the provider's answer converts by cast.
    /// </summary>
    public enum SituacaoLoteRps
    {
        [Description("Nenhum")]
        Nenhum = 0,
        [Description("Não recebido")]
        NaoRecebido = 1,
        [Description("Não processado")]
        NaoProcessado = 2,
        [Description("Processado com sucesso")]
        Concluido = 4,
        /// <summary>
        /// With no explicit value it follows Concluido, so Autorizado is 5, NaoEncontrado 6,
        /// Processando 7 and Recebido 8. Renumbering Concluido would move all four.
        /// </summary>
        [Description("Autorizado")]
        Autorizado,
        [Description("Não encontrado")]
        NaoEncontrado,
        [Description("Processando")]
        Processando,
        [Description("Recebido")]
        Recebido
    }

    /// <summary>
    /// Cancelado is 0, so an unset value reads as Cancelado.
    /// </summary>
    public enum SituacaoMovimento
    {
        [Description("Cancelado")]
        Cancelado,
        [Description("Inutilizado")]
        Inutilizado
    }

    /// <summary>
    /// Ativo 0, Inativo 1.
    /// </summary>
    public enum Status
    {
        [Description("Ativo")]
        Ativo,
        [Description("Inativo")]
        Inativo
    }

    /// <summary>
    /// Only Lido, at 0, with no description.
    /// </summary>
    public enum StatusEmail
    {
        Lido
    }

    /// <summary>
    /// Aberta 0, Fechada 1, with no descriptions.
    /// </summary>
    public enum StatusMesa
    {
        Aberta,
        Fechada
    }

    /// <summary>
    /// Implicit: Pendente 0, Autorizada 1, Cancelada 2.
    /// </summary>
    public enum StatusNfse
    {
        [Description("Pendente")]
        Pendente,
        [Description("Autorizada")]
        Autorizada,
        [Description("Cancelada")]
        Cancelada
    }

    /// <summary>
    /// Implicit 0 to 55, from None to Usuario, numbered apart from Modules: Estoque is 4 there and
    /// 18 here, and the zero member is None rather than Nenhum.
    /// </summary>
    public enum SubModules
    {
        [Description("Nenhum")]
        None,
        [Description("Administradoras")]
        Administradora,
        [Description("Baixa de títulos")]
        BaixaTitulo,
        [Description("Boletos")]
        Boleto,
        [Description("Caixa")]
        Caixa,
        /// <summary>
        /// Shown as "Modelos de e-mail" through its description, not its name.
        /// </summary>
        [Description("Modelos de e-mail")]
        BuscaTemplateEmail,
        [Description("Cartões")]
        Cartao,
        [Description("Cartões corporativos")]
        CartaoCorporativo,
        [Description("Carteiras")]
        Carteira,
        [Description("Carteiras bancárias")]
        CarteiraBancaria,
        [Description("Certificados digitais")]
        CertificadosDigitais,
        [Description("Clientes")]
        Cliente,
        [Description("Conciliação bancária")]
        ConciliacaoBancaria,
        [Description("Contas bancárias")]
        ContaBancaria,
        [Description("Contratos")]
        Contrato,
        [Description("E-mail")]
        Email,
        [Description("Empresas")]
        Empresas,
        [Description("Esqueceu a senha")]
        EsqueceuSenha,
        [Description("Estoque")]
        Estoque,
        [Description("Faturas")]
        Fatura,
        [Description("Faturas de cartão")]
        FaturaCartao,
        [Description("Faturamento")]
        Faturamento,
        [Description("Configuração financeira")]
        Financeira,
        [Description("Formas de pagamento")]
        FormaPagamento,
        [Description("Fornecedores")]
        Fornecedor,
        [Description("Funcionários")]
        Funcionario,
        [Description("Manifestação do destinatário")]
        MDe,
        [Description("Mala direta")]
        MalaDireta,
        [Description("Movimentos")]
        Movimento,
        [Description("Movimento financeiro")]
        MovimentoFinanceiro,
        [Description("Mútuo financeiro")]
        MutuoFinanceiro,
        [Description("NFS-e")]
        NFSe,
        [Description("NF-e")]
        NFe,
        [Description("Naturezas de operação")]
        NaturezaOperacao,
        [Description("Naturezas de serviço")]
        NaturezaServico,
        [Description("Naturezas de título")]
        NaturezaTitulo,
        [Description("Patrimônio")]
        Patrimonio,
        [Description("PDV")]
        Pdv,
        [Description("Perfis de usuário")]
        PerfilUsuario,
        [Description("Pix")]
        Pix,
        [Description("Produtos")]
        Produto,
        [Description("Reajuste de ICMS")]
        ReajusteICMS,
        [Description("Relacionamento CFOP")]
        RelacionamentoCFOP,
        [Description("Relacionamento ICMS")]
        RelacionamentoICMS,
        [Description("Relatórios")]
        Relatorios,
        [Description("Séries")]
        Serie,
        [Description("Serviços")]
        Servico,
        [Description("Sócios")]
        Socio,
        [Description("Tipos de lançamento financeiro")]
        TipoLancamentoFinanceiro,
        [Description("Tipos de pagamento")]
        TipoPagamento,
        [Description("Títulos")]
        Titulo,
        [Description("Transferências")]
        Transferencia,
        [Description("Tributação ICMS")]
        TributacaoICMS,
        [Description("Tributação IPI")]
        TributacaoIPI,
        /// <summary>
        /// Its description covers PIS and COFINS though the name says only PIS.
        /// </summary>
        [Description("Tributação PIS/COFINS")]
        TributacaoPIS,
        [Description("Usuários")]
        Usuario
    }

    /// <summary>
    /// CarteiraDigital is 0 and displays as "Carteira".
    /// </summary>
    public enum TipoBaixa
    {
        [Description("Carteira")]
        CarteiraDigital,
        [Description("Conta corrente")]
        ContaCorrente
    }

    /// <summary>
    /// GERAL is 0, the value of any unset TipoBem; VeiculoDTO's constructor sets VEICULO (1).
    /// </summary>
    public enum TipoBem
    {
        [Description("Geral")]
        GERAL,
        [Description("Veículo")]
        VEICULO
    }

    /// <summary>
    /// Email 0, WhatsApp 1, with no descriptions.
    /// </summary>
    public enum TipoDestinatario
    {
        Email,
        WhatsApp
    }

    /// <summary>
    /// Explicit 1 and 9; no member is 0.
    /// </summary>
    public enum TipoEmissaoNfe
    {
        [Description("Normal")]
        Normal = 1,
        [Description("Contingência off-line NFC-e")]
        ContingenciaOffLine = 9
    }

    /// <summary>
    /// Implicit 0 to 5, Cliente to Administradora; Funcionario is 2 here but 1 in TipoPessoa.
    /// </summary>
    public enum TipoEntidade
    {
        [Description("Cliente")]
        Cliente,
        [Description("Fornecedor")]
        Fornecedor,
        [Description("Funcionário")]
        Funcionario,
        [Description("Sócio")]
        Socio,
        [Description("Empresa")]
        Empresa,
        [Description("Administradora")]
        Administradora
    }

    /// <summary>
    /// Explicit six-digit values with no descriptions, so display uses the names. GetListEnum
    /// orders ConfirmacaoDaOperacao (210200) first, then CienciaEmissao, Desconhecimento and
    /// OperacaoNaoRealizada.
    /// </summary>
    public enum TipoEventoNfe
    {
        CienciaEmissao = 210210,
        ConfirmacaoDaOperacao = 210200,
        Desconhecimento = 210220,
        OperacaoNaoRealizada = 210240
    }

    /// <summary>
    /// Credito 0, Debito 1.
    /// </summary>
    public enum TipoLancamento
    {
        [Description("Crédito")]
        Credito,
        [Description("Débito")]
        Debito
    }

    /// <summary>
    /// CLIENTE 0, FUNCIONARIO 1, with no descriptions.
    /// </summary>
    public enum TipoPessoa
    {
        CLIENTE,
        FUNCIONARIO
    }

    /// <summary>
    /// DINAMICO 0, ESTATICO 1, with no descriptions.
    /// </summary>
    public enum TipoPix
    {
        DINAMICO,
        ESTATICO
    }

    /// <summary>
    /// Implicit 0 to 5, Mercadorias to UsoConsumo.
    /// </summary>
    public enum TipoProduto
    {
        [Description("Mercadorias")]
        Mercadorias,
        [Description("Comercializado")]
        Comercializado,
        [Description("Diverso")]
        Diverso,
        [Description("Produto/serviço")]
        ProdutoServico,
        [Description("Serviço")]
        Servico,
        [Description("Uso e consumo")]
        UsoConsumo
    }

    /// <summary>
    /// Listagem 0, Entidade 1.
    /// </summary>
    public enum TipoRelatorio
    {
        [Description("Listagem")]
        Listagem,
        [Description("Entidade")]
        Entidade
    }

    /// <summary>
    /// Sangria 0, Suprimento 1, with no descriptions.
    /// </summary>
    public enum TipoSangria
    {
        Sangria,
        Suprimento
    }

    /// <summary>
    /// Receber 0, Pagar 1.
    /// </summary>
    public enum TipoTitulo
    {
        [Description("A receber")]
        Receber,
        [Description("A pagar")]
        Pagar
    }

    /// <summary>
    /// Implicit 0 to 6, Venda to Ambos, with no descriptions, so VendaDTO.TipoVenda displays by
    /// name.
    /// </summary>
    public enum TipoVendaPdv
    {
        Venda,
        Orcamento,
        Movimento,
        Servico,
        Nfe,
        Nfce,
        Ambos
    }

    /// <summary>
    /// Implicit 0 to 2, Primeiro to Terceiro.
    /// </summary>
    public enum Turno
    {
        [Description("Primeiro turno")]
        Primeiro,
        [Description("Segundo turno")]
        Segundo,
        [Description("Terceiro turno")]
        Terceiro
    }

    /// <summary>
    /// Unidade 0, Outros 1.
    /// </summary>
    public enum UnidadeMedida
    {
        Unidade,
        Outros
    }

    /// <summary>
    /// Consecutive 0 to 4 without [Flags], so each value stands for one action and None is the
    /// unset one.
    /// </summary>
    public enum UserActions
    {
        None,
        View,
        Insert,
        Update,
        Delete
    }

    /// <summary>
    /// The value is the version times 100: 400 for "4.00".
    /// </summary>
    public enum VersaoNfe
    {
        [Description("4.00")]
        v400 = 400
    }

    /// <summary>
    /// Same scale as VersaoNfe: 202 for "2.02".
    /// </summary>
    public enum VersaoNfse
    {
        [Description("2.02")]
        v202 = 202
    }


    /// <summary>
    /// Unlike the other version enums, the value is the major version alone: 1 for "1.00", 2 for
    /// "2.00".
    /// </summary>
    public enum VersaoQrCode
    {
        [Description("1.00")]
        QrCodeVersao1 = 1,
        [Description("2.00")]
        QrCodeVersao2 = 2
    }
}
