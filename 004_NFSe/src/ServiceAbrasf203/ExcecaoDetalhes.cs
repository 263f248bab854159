namespace ServiceAbrasf203 {
    // Detail of the faults the Infse operations declare; no member of it is read.
    [System.Runtime.Serialization.DataContractAttribute(Name="ExcecaoDetalhes", Namespace="http://nfse.abrasf.org.br")]
    public partial class ExcecaoDetalhes {
    }
}
