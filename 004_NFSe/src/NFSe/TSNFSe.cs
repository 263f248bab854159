namespace NFSe;

/// <summary>
/// Holder for NFS-e names imported with "using static"; it declares none, so it hides no name of
/// the importing file.
/// </summary>
public static class TSNFSe
{
}
