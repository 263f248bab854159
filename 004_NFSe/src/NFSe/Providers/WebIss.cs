/*
 * ABRASF 2.02 provider with no members of its own.
 */
using NFSe.Config;

namespace NFSe.Providers;

public class WebIss(ConfigNfse config) : ABRASF202(config)
{
}
