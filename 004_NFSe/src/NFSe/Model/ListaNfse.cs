using System.Collections.Generic;

namespace NFSe.Model;

/// <summary>
/// The NFS-e of a processed lot, one CompNfse each.
/// </summary>
public class ListaNfse : List<CompNfse>
{
}
