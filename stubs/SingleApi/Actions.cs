// Stand-in for the Single API server: the actions beyond save/get/delete, each answered from
// the entities held in the store. Keys are "VERB set/action"; the argument after the action is
// Call.Arg. No business rule of the real server is rebuilt here: actions look up, filter, group,
// copy or store what the client sent.
using System.IO.Compression;
using System.Text;
using System.Text.Json.Nodes;

namespace SingleApi
{
    public static class Actions
    {
        private static IEnumerable<JsonObject> Where(Call c, string set, string path, object? value) => c.Store.Read(set).Where(o => J.Is(o, path, value));
        private static JsonObject? First(Call c, string set, string path, object? value) => Where(c, set, path, value).FirstOrDefault();
        private static JsonArray Distinct(Call c, string set, string path) =>
            J.Array(c.Store.Read(set).Select(o => J.Str(J.At(o, path))).Where(s => !string.IsNullOrWhiteSpace(s)).Distinct().Order().Select(s => (JsonNode?)s));

        /// <summary>Sets a property of a stored entity.</summary>
        private static bool Set(Call c, string set, Guid id, string property, JsonNode? value)
        {
            c.Store.Get(set, id)[property] = value?.DeepClone();
            return true;
        }

        /// <summary>The entity saved last under the current company.</summary>
        private static JsonObject? ByEmpresa(Call c, string set) => c.Store.Entries(set).LastOrDefault(e => e.Empresa == c.EmpresaAtual)?.Data;

        private static JsonObject Usuario(Call c) => c.Store.Get("usuarios", J.Id(c.Obj["IdUsuario"]));

        private static JsonObject Settings(JsonObject usuario) => usuario["UserSettings"] as JsonObject ?? (JsonObject)(usuario["UserSettings"] = new JsonObject());

        private static JsonObject? PerfilNaEmpresa(JsonObject usuario, Guid? idEmpresa) =>
            (J.Nested([usuario], "EmpresasUsuario").FirstOrDefault(x => J.Id(x.Item["Empresa"]) == idEmpresa).Item?["PerfilUsuario"] ?? usuario["PerfilUsuario"]) as JsonObject;

        /// <summary>E-mail addresses of the people of the set that match the search info.</summary>
        private static JsonArray Emails(Call c, string set) => J.Array(((JsonArray)EntityStore.Search(c.Store.Read(set), c.Body)["Items"]!).OfType<JsonObject>()
            .Select(p => new JsonObject { ["Id"] = p["Id"]?.DeepClone(), ["Nome"] = p["Nome"]?.DeepClone(), ["Emails"] = J.Array(J.Nested([p], "Emails").Select(x => x.Item["Endereco"])) }));

        /// <summary>Adds, replaces or (with Delete) removes an item in a list of a stored entity; Padrao makes it the only default.</summary>
        private static bool Link(Call c, string set, string list, Guid idOwner, JsonObject item)
        {
            var items = J.List(c.Store.Get(set, idOwner), list);
            foreach (var old in items.OfType<JsonObject>().Where(i => J.Id(i) == J.Id(item)).ToList())
                items.Remove(old);
            if (!J.True(c.Obj["Delete"]))
            {
                if (J.True(c.Obj["Padrao"]))
                    foreach (var other in items.OfType<JsonObject>())
                        other["Padrao"] = false;
                item["Padrao"] = J.True(c.Obj["Padrao"]);
                items.Add(item);
            }
            return true;
        }

        /// <summary>The given set's entity for this id, or a bare {Id} when the store does not hold it.</summary>
        private static JsonObject Ref(Call c, string set, JsonNode? id) => (JsonObject?)c.Store.Find(set, J.Id(id))?.DeepClone() ?? new JsonObject { ["Id"] = J.Str(id) };

        /// <summary>Items of the movements of a cash session, grouped by key, with quantity and total.</summary>
        private static JsonArray Vendas(Call c, string path, string nome) => J.Array(J.Nested(Where(c, "movimento", "Caixa.Id", c.Id), "Itens")
            .GroupBy(x => J.Str(J.At(x.Item, path)) ?? "")
            .Select(g => new JsonObject
            {
                ["Descricao"] = g.Key,
                [nome] = g.Key,
                ["Quantidade"] = g.Sum(x => J.Dec(x.Item["Quantidade"])),
                ["ValorTotal"] = g.Sum(x => J.Dec(x.Item["ValorTotal"]))
            }));

        /// <summary>
        /// A plain rendering of a report request (no layout engine here): a one-page PDF naming the
        /// report and listing what the request asked for, one "field: value" line each.
        /// </summary>
        private static byte[] Render(string titulo, JsonNode? info)
        {
            var linhas = new List<string> { titulo };
            void Listar(JsonNode? node, string path)
            {
                if (node is JsonObject o)
                    foreach (var (key, value) in o)
                        Listar(value, path == "" ? key : $"{path}.{key}");
                else if (node is JsonArray a)
                    for (int i = 0; i < a.Count; i++)
                        Listar(a[i], $"{path}[{i}]");
                else if (!string.IsNullOrEmpty(J.Str(node)))
                    linhas.AddRange($"{path}: {J.Str(node)}".Chunk(90).Select(l => new string(l)));
            }
            Listar(info, "");
            var texto = string.Join(" T*\n", linhas.Take(60).Select(l => "(" + new string(l.Select(ch => ch > 'ÿ' ? '?' : ch).ToArray()).Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)") + ") Tj"));
            var conteudo = $"BT /F1 10 Tf 12 TL 40 800 Td\n{texto}\nET";
            string[] objetos =
            [
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>",
                $"<< /Length {Encoding.Latin1.GetByteCount(conteudo)} >>\nstream\n{conteudo}\nendstream"
            ];
            var pdf = new StringBuilder("%PDF-1.4\n");
            var posicoes = new List<int>();
            for (int i = 0; i < objetos.Length; i++)
            {
                posicoes.Add(pdf.Length);
                pdf.Append($"{i + 1} 0 obj\n{objetos[i]}\nendobj\n");
            }
            var xref = pdf.Length;
            pdf.Append($"xref\n0 {objetos.Length + 1}\n0000000000 65535 f \n");
            posicoes.ForEach(p => pdf.Append($"{p:D10} 00000 n \n"));
            pdf.Append($"trailer\n<< /Size {objetos.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
            return Encoding.Latin1.GetBytes(pdf.ToString());
        }

        /// <summary>The report's name: the one asked for, else the stored report's, the file's or the entity's.</summary>
        private static string Titulo(Call c, JsonNode? info) => J.Str(info?["Relatorio"]) ?? J.Str(c.Store.Find("relatorio", J.Id(info?["IdRelatorio"]))?["Descricao"])
            ?? J.Str(info?["FileName"]) ?? $"Relatório {J.Str(info?["Entidade"])}".Trim();

        /// <summary>A copy of the stored instalment with its title's Id, Codigo and natureza, as the title lists show it.</summary>
        private static JsonObject Parcela(JsonObject titulo, JsonObject item) => ((JsonObject)item.DeepClone()).Also(i =>
        {
            i["IdTitulo"] = titulo["Id"]?.DeepClone();
            i["CodigoTitulo"] = titulo["Codigo"]?.DeepClone();
            i["NaturezaTitulo"] = titulo["Natureza"]?.DeepClone();
        });

        private static (JsonObject Owner, JsonObject Item) ItemTitulo(Call c, Guid id) => J.Nested(c.Store.Read("titulo"), "ItemTitulos").FirstOrDefault(x => J.Id(x.Item) == id);

        /// <summary>Actions that any set answers: search, navigate, companies, the person lookups, the current company's record.</summary>
        public static readonly Dictionary<string, Func<Call, object?>> Generic = new()
        {
            ["POST search"] = c => EntityStore.Search(c.Store.Read(c.Set), c.Body),
            ["POST navigate"] = c => c.Store.Navigate(c.Set, c.Body),
            ["GET empresas"] = c => J.Array(J.Nested([c.Store.Get(c.Set, c.Id)], "Empresas").Select(x => c.Store.Find("empresas", J.Id(x.Item)) ?? x.Item)),
            ["POST empresas"] = c =>
            {
                var empresas = J.List(c.Store.Get(c.Set, J.Id(c.Obj["EntityId"])), "Empresas");
                if (!empresas.Any(e => J.Id(e) == J.Id(c.Obj["EmpresaId"])))
                    empresas.Add(Ref(c, "empresas", c.Obj["EmpresaId"]));
                return true;
            },
            ["GET doc"] = c => c.Store.Read(c.Set).FirstOrDefault(o => Digits(J.Str(o["DocIdentificacao"])) == Digits(c.Arg) && Digits(c.Arg) != ""),
            ["GET cidades"] = c => c.Store.Read(c.Set).Select(o => o["Endereco"]).Where(e => !string.IsNullOrWhiteSpace(J.Str(e?["Cidade"])))
                .GroupBy(e => J.Str(e!["UF"]) ?? "").ToDictionary(g => g.Key, g => g.Select(e => J.Str(e!["Cidade"])!).Distinct().Order().ToList()),
            ["GET pessoa"] = c => c.Store.Read(c.Set).FirstOrDefault(o => J.Id(o["PessoaId"]) == c.Id || J.Id(o) == c.Id),
            ["GET empresa"] = c => ByEmpresa(c, c.Set),
        };

        private static string Digits(string? text) => new((text ?? "").Where(char.IsDigit).ToArray());

        public static readonly Dictionary<string, Func<Call, object?>> Specific = new()
        {
            // Sign-in against the users held; the token goes back to the client.
            ["POST authentication/authenticate"] = c =>
            {
                var usuario = First(c, "usuarios", "Login", J.Str(c.Obj["Login"]));
                if (usuario == null || string.IsNullOrEmpty(J.Str(usuario["Senha"])) || J.Str(usuario["Senha"]) != J.Str(c.Obj["Password"]))
                    throw new ApiException(401, "Usuário ou senha inválidos");
                var token = Guid.NewGuid().ToString("N");
                c.Server.Tokens.Add(token);
                return token;
            },
            ["GET authentication/usuario"] = c => First(c, "usuarios", "Login", c.Arg) ?? throw new ApiException(404, "Usuário não encontrado"),
            // No e-mail is sent: the code goes to the log of the stand-in.
            ["POST authentication/sendcode"] = c =>
            {
                var login = J.Str(c.Obj["User"])!;
                _ = First(c, "usuarios", "Login", login) ?? throw new ApiException(404, "Usuário não encontrado");
                c.Server.Codes[login] = Random.Shared.Next(100000, 1000000).ToString();
                c.Server.Logger.LogInformation("Código de {Login}: {Code}", login, c.Server.Codes[login]);
                var at = login.IndexOf('@');
                return at > 1 ? login[..1] + new string('*', at - 1) + login[at..] : login;
            },
            ["POST authentication/confirmcode"] = c =>
            {
                var login = J.Str(c.Obj["User"])!;
                if (!c.Server.Codes.TryGetValue(login, out var code) || code != J.Str(c.Obj["Code"]))
                    throw new ApiException(400, "Código inválido");
                c.Server.Codes.Remove(login);
                var token = Guid.NewGuid().ToString("N");
                c.Server.Resets[token] = login;
                return token;
            },
            ["POST authentication/updatepassword"] = c =>
            {
                var token = J.Str(c.Obj["Token"]) ?? "";
                if (!c.Server.Resets.Remove(token, out var login) || !string.Equals(login, J.Str(c.Obj["User"]), StringComparison.OrdinalIgnoreCase))
                    throw new ApiException(400, "Token inválido");
                First(c, "usuarios", "Login", login)!["Senha"] = J.Str(c.Obj["NewPassword"]);
                return true;
            },

            ["POST baixatitulo/cancelar"] = c =>
            {
                var item = J.Nested(c.Store.Read("baixatitulo"), "Itens").FirstOrDefault(x => J.Id(x.Item) == c.Id).Item ?? throw new ApiException(404, "Item de baixa não encontrado");
                item["Cancelado"] = true;
                return true;
            },
            ["GET baixatitulo/itens"] = c => J.Array(J.Nested(c.Store.Read("baixatitulo"), "Itens").Where(x => J.Is(x.Item, "ItemTitulo.IdTitulo", c.Id))
                .Select(x => { var i = (JsonObject)x.Item.DeepClone(); i["DataBaixa"] = x.Owner["DataBaixa"]?.DeepClone(); return i; })),

            ["GET bem/veiculo"] = c => c.Store.Get("bem", c.Id),
            ["POST bem/veiculo"] = c => c.Save("bem", c.Obj),

            // Each boleto is also listed in its instalment's Boletos (without its ItemTitulo).
            ["POST boleto/gerar"] = c => J.Array(c.Arr.OfType<JsonObject>().Select(b => c.Save("boleto", b).Also(boleto =>
            {
                if (ItemTitulo(c, J.Id(boleto["ItemTitulo"])).Item is not { } item)
                    return;
                var boletos = J.List(item, "Boletos");
                boletos.Where(x => J.Id(x) == J.Id(boleto)).ToList().ForEach(x => boletos.Remove(x));
                boletos.Add(((JsonObject)boleto.DeepClone()).Also(x => x.Remove("ItemTitulo")));
            }))),
            ["POST boleto/gerarfaturas"] = c =>
            {
                foreach (var id in J.Ids(c.Obj["IdsFatura"]))
                    c.Save("boleto", new JsonObject { ["IdFatura"] = id.ToString(), ["ConfiguracaoBoleto"] = c.Obj["ConfiguracaoBoleto"]?.DeepClone(), ["Valor"] = c.Store.Get("fatura", id)["Valor"]?.DeepClone() });
                return true;
            },
            // The remittance and return files are plain lines "Id;Codigo;Valor" (no bank layout).
            ["POST boleto/remessa"] = c => Encoding.UTF8.GetBytes(string.Join("\n", c.Arr.Select(b => $"{J.Str(b?["Id"])};{J.Str(b?["Codigo"])};{J.Str(b?["Valor"])}"))),
            ["POST boleto/retorno"] = c => J.Array(Encoding.UTF8.GetString(Convert.FromBase64String(J.Str(c.Obj["Content"]) ?? "")).Split('\n', StringSplitOptions.RemoveEmptyEntries)
                .Select(l => l.Split(';')).Select(f => new JsonObject
                {
                    ["Id"] = f[0],
                    ["ValorPago"] = J.Dec(f.Length > 2 ? f[2] : "0"),
                    // The stored boleto, with its instalment as the title now holds it.
                    ["Boleto"] = c.Store.Find("boleto", J.Id(f[0]))?.DeepClone().AsObject().Also(b =>
                    {
                        if (ItemTitulo(c, J.Id(b["ItemTitulo"])) is ({ } titulo, { } item))
                            b["ItemTitulo"] = Parcela(titulo, item);
                    })
                })),

            ["GET caixa/funcionarios"] = c => J.Array(Where(c, "movimento", "Caixa.Id", c.Id).GroupBy(m => J.Str(J.At(m, "Funcionario.Nome")) ?? "")
                .Select(g => new JsonObject { ["Descricao"] = g.Key, ["Funcionario"] = g.Key, ["Quantidade"] = g.Count(), ["ValorTotal"] = g.Sum(m => J.Dec(m["ValorTotal"])) })),
            ["GET caixa/grupos"] = c => Vendas(c, "Produto.Grupo", "Grupo"),
            ["GET caixa/produtos"] = c => Vendas(c, "Produto.Descricao", "Produto"),
            ["GET caixa/relatorio"] = c => new JsonObject
            {
                ["Id"] = c.Arg,
                ["SaldoFinal"] = J.Dec(c.Store.Get("caixa", c.Id)["SaldoInicial"]) + Where(c, "movimento", "Caixa.Id", c.Id).Sum(m => J.Dec(m["ValorTotal"]))
            },
            // Shifts are numbered by the sessions the PDV opened today.
            ["GET caixa/proximoturno"] = c => Where(c, "caixa", "Pdv.Id", c.Id).Count(x => J.Date(x["DataAbertura"])?.Date == DateTime.Today),
            ["POST caixa/fechamento"] = c => Render($"Fechamento de caixa {J.Str(c.Store.Get("caixa", J.Id(c.Obj["IdCaixa"]))["Codigo"])}", c.Obj),

            ["DELETE cartao/item"] = c => J.Nested(c.Store.Read("cartao"), "Itens").Where(x => J.Id(x.Item) == c.Id).ToList()
                .All(x => ((JsonArray)x.Owner["Itens"]!).Remove(x.Item)),

            ["DELETE cartaocorporativo/fatura"] = c => c.Store.Delete("faturacartaocorporativo", c.Id),
            ["DELETE cartaocorporativo/lancamento"] = c => c.Store.Delete("itemfaturacartaocorporativo", c.Id),
            ["POST cartaocorporativo/faturas"] = c => J.Array(Where(c, "faturacartaocorporativo", "Cartao.Id", J.Str(c.Obj["IdCartao"]))
                .Where(f => J.Date(f["VencimentoFatura"])?.Year == J.Num(c.Obj["Ano"]))),
            ["POST cartaocorporativo/sugestaoitem"] = c => J.Array(J.Nested(c.Store.Read("titulo"), "ItemTitulos")
                .Where(x => J.Dec(x.Item["Valor"]) == J.Dec(c.Obj["Valor"]) && J.Date(x.Item["DataVencimento"])?.Date == J.Date(c.Obj["Vencimento"])?.Date)
                .Select(x => { var i = (JsonObject)x.Item.DeepClone(); i["IdTitulo"] = x.Owner["Id"]?.DeepClone(); return i; })),
            ["GET cartaocorporativo/lancamentos"] = c => J.Array(Where(c, "itemfaturacartaocorporativo", "IdFatura", c.Id)),
            ["POST cartaocorporativo/sugestaolancamentos"] = c => J.Array(c.Arr.OfType<JsonObject>().Select(l => new JsonObject
            {
                ["Data"] = (l["Data"] ?? l["Vencimento"])?.DeepClone(),
                ["Descricao"] = l["Descricao"]?.DeepClone(),
                ["Valor"] = l["Valor"]?.DeepClone(),
                ["ItemCartao"] = J.Nested(c.Store.Read("cartaocorporativo"), "Itens").FirstOrDefault(x => J.Id(x.Item) == J.Id(l["ItemCartaoId"])).Item?.DeepClone()
            })),
            ["POST cartaocorporativo/fatura"] = c => c.Save("faturacartaocorporativo", c.Obj),
            ["POST cartaocorporativo/lancamento"] = c => c.Save("itemfaturacartaocorporativo", c.Obj),
            ["POST cartaocorporativo/itens"] = c =>
            {
                var info = (JsonObject)c.Obj.DeepClone();
                info["Search"] = info["DescricaoCartao"]?.DeepClone() ?? info["Search"]?.DeepClone();
                var itens = J.Nested(c.Store.Read("cartaocorporativo"), "Itens").Select(x => x.Item).Where(i => J.True(info["Cancelados"]) || !J.True(i["Cancelado"]));
                return EntityStore.Search(itens, info);
            },

            ["GET cest/codigo"] = c => First(c, "cest", "CodigoCest", c.Arg),
            ["GET chat/contacts"] = c => J.Array(c.Store.Read("usuarios")),

            ["POST clientes/emails"] = c => Emails(c, "clientes"),
            ["GET clientes/padrao"] = c => First(c, "clientes", "Padrao", true),
            ["GET clientes/grupos"] = c => Distinct(c, "clientes", "Grupo"),

            ["POST conciliacaobancaria/mes"] = c => J.Array(Where(c, "conciliacaobancaria", "ContaBancaria.Id", J.Str(c.Obj["IdConta"])).Select(x => J.Date(x["Data"]))
                .Where(d => d?.Year == J.Date(c.Obj["Mes"])?.Year && d?.Month == J.Date(c.Obj["Mes"])?.Month).Select(d => (JsonNode?)d)),
            ["POST conciliacaobancaria/datas"] = c => EntityStore.Page(Where(c, "conciliacaobancaria", "ContaBancaria.Id", J.Str(c.Obj["IdConta"]))
                .Where(x => (c.Obj["Dates"] as JsonArray ?? []).Any(d => J.Date(d)?.Date == J.Date(x["Data"])?.Date)).ToList(), null),

            ["POST configuracaofiscalproduto/aplicar"] = c => J.Ids(c.Obj["Produtos"]).All(id => Set(c, "produtos", id, "ConfiguracaoFiscal", c.Store.Find("configuracaofiscalproduto", J.Id(c.Obj["ConfiguracaoFiscal"])))),
            ["POST configuracaofiscalproduto/aplicartodos"] = c => ((JsonArray)EntityStore.Search(c.Store.Read("produtos"), c.Obj["SearchProdutoInfo"]?.DeepClone().AsObject().Also(i => i["Take"] = 0))["Items"]!)
                .All(p => Set(c, "produtos", J.Id(p), "ConfiguracaoFiscal", c.Store.Find("configuracaofiscalproduto", J.Id(c.Obj["ConfiguracaoFiscal"])))),

            ["POST configuracaonfe/autorizados"] = c => ByEmpresa(c, "configuracaonfe") is JsonObject conf && (conf["Autorizados"] = c.Body?.DeepClone()) is var _,
            ["POST configuracaonfse/atividademunicipio"] = c => Link(c, "configuracaonfse", "AtividadesMunicipio", J.Id(c.Obj["ConfiguracaoId"]), Ref(c, "atividademunicipio", c.Obj["AtividadeMunicipioId"])),
            ["POST configuracaonfse/cnae"] = c => Link(c, "configuracaonfse", "Cnaes", J.Id(c.Obj["ConfiguracaoId"]), Ref(c, "cnae", c.Obj["CnaeId"])),
            ["POST configuracaonfse/clienteretencao"] = c => Link(c, "configuracaonfse", "ClientesRetencao", J.Id(c.Obj["ConfiguracaoId"]),
                new JsonObject { ["Id"] = J.Str(c.Obj["ClienteId"]), ["Cliente"] = Ref(c, "clientes", c.Obj["ClienteId"]), ["ResponsavelRetencao"] = c.Obj["ResponsavelRetencao"]?.DeepClone() }),

            ["POST contrato/clientes"] = c => (c.Obj["ContratosCliente"] as JsonArray ?? []).OfType<JsonObject>()
                .All(cc => c.Save("contratocliente", ((JsonObject)cc.DeepClone()).Also(x => x["Contrato"] = c.Obj["Contrato"]?.DeepClone())) != null),
            ["GET contrato/clientes"] = c => J.Array(Where(c, "contratocliente", "Contrato.Id", c.Id)),
            ["GET contrato/cliente"] = c => J.Array(Where(c, "contratocliente", "Cliente.Id", c.Id)),
            ["DELETE contrato/clientes"] = c => c.Store.Delete("contratocliente", c.Id),

            ["POST email/lote"] = c => c.Arr.OfType<JsonObject>().All(m => c.Save("email", m) != null),
            ["POST email/loteentidades"] = c => J.Ids(c.Obj["EntitiesId"]).All(id => c.Save("email", ((JsonObject)c.Obj["EmailMessage"]!.DeepClone()).Also(m => { m["Id"] = null; m["IdEntity"] = id.ToString(); })) != null),
            ["DELETE email/usuario"] = c => c.Store.Entries("email").RemoveAll(e => J.Is(e.Data, "Usuario.Id", c.Id)) >= 0,
            ["GET email/usuario"] = c => J.Array(Where(c, "email", "Usuario.Id", c.Id).Where(m => J.Num(m["Codigo"]) > (J.Num(c.Request.Query["lastSeen"].ToString()) ?? 0))),

            ["GET empresas/certificado"] = c => ByEmpresa(c, "certificado"),
            ["POST empresas/certificado"] = c => c.Save("certificado", c.Obj).Also(_ => c.Store.Get("empresas", c.EmpresaAtual)["HasCertificate"] = true),
            ["GET empresas/grupo"] = c => J.Array(Where(c, "empresas", "GrupoEmpresarial.Id", c.Id)),
            ["GET empresas/grupos"] = c => J.Array(c.Store.Read("grupoempresarial")),

            ["POST estoques/zerar"] = c => Where(c, "itemestoque", "Estoque.Id", c.Id).All(i => (i["Quantidade"] = 0) != null),

            ["POST fatura/cancelar"] = c => c.Arg != null ? c.Store.Delete("fatura", c.Id) : J.Ids(c.Body).All(id => c.Store.Delete("fatura", id)),
            ["POST fatura/faturas"] = c => J.Array(c.Arr.OfType<JsonObject>().Select(f =>
            {
                var contratoCliente = c.Store.Get("contratocliente", J.Id(f["IdContratoCliente"]));
                return c.Save("fatura", new JsonObject { ["ContratoCliente"] = contratoCliente.DeepClone(), ["Data"] = f["Mes"]?.DeepClone(), ["Valor"] = J.At(contratoCliente, "Contrato.Valor")?.DeepClone() })["Id"];
            })),

            ["POST files/"] = c =>
            {
                var name = J.Str(c.Obj["Name"]) ?? throw new ApiException(400, "Arquivo sem nome");
                c.Server.Files[name] = Convert.FromBase64String(J.Str(c.Obj["Stream"]) ?? "");
                return $"{c.Request.Scheme}://{c.Request.Host}/files/{Uri.EscapeDataString(name)}";
            },

            ["GET formapagamento/tipospagamento"] = c => J.Array(J.Ids(c.Store.Get("formapagamento", c.Id)["IdsTipoPagamento"]).Select(id => c.Store.Find("tipopagamento", id)).Where(t => t != null)),
            ["POST formapagamento/tipospagamento"] = c => Set(c, "formapagamento", J.Id(c.Obj["IdFormaPagamento"]), "IdsTipoPagamento", c.Obj["IdsTipoPagamento"]),

            ["GET fornecedores/codigo"] = c => First(c, "fornecedores", "Codigo", c.Arg),

            ["POST funcionarios/emails"] = c => Emails(c, "funcionarios"),
            ["GET funcionarios/cargos"] = c => Distinct(c, "funcionarios", "Cargo"),
            ["GET funcionarios/departamentos"] = c => Distinct(c, "funcionarios", "Departamento"),

            // The item's own stored figures stand for the server's estimates.
            ["GET itemestoque/estoquemaximo"] = c => J.Dec(c.Store.Get("itemestoque", c.Id)["EstoqueMaximo"]),
            ["GET itemestoque/estoqueminimo"] = c => J.Dec(c.Store.Get("itemestoque", c.Id)["EstoqueMinimo"]),
            ["GET itemestoque/precocusto"] = c => J.Dec(c.Store.Get("itemestoque", c.Id)["PrecoCusto"]),
            ["POST itemestoque/precocustovenda"] = c => J.Array(J.Ids(c.Body).Select(id => c.Store.Get("itemestoque", id))
                .Select(i => new JsonObject { ["ItemEstoque"] = i.DeepClone(), ["PrecoCusto"] = i["PrecoCusto"]?.DeepClone(), ["PrecoVenda"] = i["ValorUnitario"]?.DeepClone() })),
            ["DELETE itemestoque/movimento"] = c => c.Store.Delete("movimentoestoque", c.Id),
            ["GET itemestoque/produto"] = c => J.Array(Where(c, "itemestoque", "Produto.Id", c.Id)),
            ["POST itemestoque/produtos"] = c => J.Array(c.Store.Read("itemestoque").Where(i => J.Ids(c.Body).Contains(J.Id(J.At(i, "Produto"))))),
            ["POST itemestoque/movimentos"] = c => EntityStore.Page(Where(c, "movimentoestoque", "ItemEstoque.Id", J.Str(c.Obj["IdItem"]))
                .Where(m => J.Date(m["DataMovimento"]) >= (J.Date(c.Obj["DataMovimentoInicio"]) ?? DateTime.MinValue) && J.Date(m["DataMovimento"]) <= (J.Date(c.Obj["DataMovimentoFinal"]) ?? DateTime.MaxValue))
                .OrderByDescending(m => J.Date(m["DataMovimento"])).ToList(), c.Obj),
            ["GET itemestoque/maisvendidos"] = c => J.Array(c.Store.Read("itemestoque")
                .OrderByDescending(i => Where(c, "movimentoestoque", "ItemEstoque.Id", J.Id(i)).Sum(m => Math.Abs(J.Dec(m["Quantidade"])))).Take((int)(J.Num(c.Arg) ?? 0))),
            ["POST itemestoque/salvarmovimentos"] = c => c.Arr.OfType<JsonObject>().All(m => c.Save("movimentoestoque", m) != null),

            ["POST lancamentofinanceiro/cancelar"] = c => Set(c, "lancamentofinanceiro", c.Id, "Cancelado", true),
            ["POST lancamentofinanceiro/itemtitulo"] = c => c.Save("lancamentofinanceiro", c.Obj) != null,

            ["POST manifestacaodestinatario/retorno"] = c =>
            {
                foreach (var nfe in (c.Obj["Nfes"] as JsonArray ?? []).OfType<JsonObject>().Where(n => First(c, "manifestacaodestinatario", "Chave", J.Str(n["Chave"])) == null))
                    c.Save("manifestacaodestinatario", new JsonObject { ["Chave"] = nfe["Chave"]?.DeepClone(), ["HasXml"] = nfe["Xml"] != null });
                c.Save("distdfe", new JsonObject { ["UltNSU"] = J.Str(c.Obj["ultNSU"]), ["Data"] = DateTime.Now });
                return c.Obj;
            },
            ["GET manifestacaodestinatario/ultnsu"] = c => J.Str(ByEmpresa(c, "distdfe")?["UltNSU"]) ?? "0",
            ["GET manifestacaodestinatario/ultimaconsulta"] = c => J.Date(ByEmpresa(c, "distdfe")?["Data"]),

            ["POST movimento/cancelar"] = c => Set(c, "movimento", c.Id, "Cancelado", true) && Set(c, "movimento", c.Id, "SituacaoMovimento", "Cancelado"),
            ["DELETE movimento/retornoautorizacao"] = c => c.Store.Delete("retornoautorizacao", c.Id),
            ["DELETE movimento/retornoevento"] = c => c.Store.Delete("retornoevento", c.Id),
            ["DELETE movimento/retornoinutilizacao"] = c => c.Store.Delete("retornoinutilizacao", c.Id),
            ["POST movimento/fixmovimentosestoque"] = c => J.Array(J.Nested(c.Store.Read("movimento"), "Itens").Select(x => x.Item).Where(i => J.Ids(c.Body).Contains(J.Id(i)))),
            ["GET movimento/retornoinutilizacao"] = c => J.Array(Where(c, "retornoinutilizacao", "MovimentoId", c.Id)),
            ["GET movimento/retornos"] = c => new JsonObject
            {
                ["RetornosAutorizacao"] = J.Array(Where(c, "retornoautorizacao", "chNFe", c.Arg)),
                ["RetornosEvento"] = J.Array(Where(c, "retornoevento", "chNFe", c.Arg))
            },
            ["POST movimento/inutilizar"] = c => Set(c, "movimento", c.Id, "SituacaoMovimento", "Inutilizado") ? c.Store.Get("movimento", c.Id) : null,
            ["POST movimento/retornoautorizacao"] = c => c.Save("retornoautorizacao", c.Obj),
            ["POST movimento/retornoinutilizacao"] = c => c.Save("retornoinutilizacao", c.Obj),
            ["POST movimento/retornoevento"] = c => c.Save("retornoevento", c.Obj),
            ["POST movimento/retornos"] = c =>
            {
                var chave = J.Str(J.At(c.Obj, "Nfe.Chave"));
                foreach (var (set, list) in new[] { ("retornoautorizacao", "RetornosAutorizacao"), ("retornoevento", "RetornosEvento") })
                {
                    c.Store.Entries(set).RemoveAll(e => J.Is(e.Data, "chNFe", chave));
                    foreach (var r in (c.Obj[list] as JsonArray ?? []).OfType<JsonObject>())
                        c.Save(set, r);
                }
                foreach (var r in (c.Obj["RetornosInutilizacao"] as JsonArray ?? []).OfType<JsonObject>())
                    c.Save("retornoinutilizacao", r);
                foreach (var m in Where(c, "movimento", "MovimentoFiscal.Nfe.Chave", chave))
                    ((JsonObject)m["MovimentoFiscal"]!)["Nfe"] = c.Obj["Nfe"]?.DeepClone();
                return true;
            },
            ["POST movimento/xml"] = c => c.Save("xmlnfe", c.Obj) != null,
            ["POST movimento/searchnfe"] = c => EntityStore.Search(c.Store.Read("movimento"), c.Body),

            ["GET ncm/codigo"] = c => First(c, "ncm", "CodigoNcm", c.Arg),

            ["GET pdv/available"] = c => J.Array(c.Store.Read("pdv").Where(p => string.IsNullOrEmpty(J.Str(p["Identifier"])))),
            ["GET pdv/nonavailable"] = c => J.Array(c.Store.Read("pdv").Where(p => !string.IsNullOrEmpty(J.Str(p["Identifier"])))),
            ["GET pdv/identifier"] = c => First(c, "pdv", "Identifier", c.Arg),
            ["DELETE pdv/identifier"] = c => Set(c, "pdv", c.Id, "Identifier", null),
            ["GET pdv/caixa"] = c => Where(c, "caixa", "Pdv.Id", c.Id).LastOrDefault(x => (J.Date(x["DataFechamento"]) ?? default) == default),

            ["POST produtos/fornecedor"] = c => c.Save("fornecedorproduto", new JsonObject
            {
                ["Codigo"] = c.Obj["Codigo"]?.DeepClone(),
                ["IdFornecedor"] = c.Obj["IdFornecedor"]?.DeepClone(),
                ["Produto"] = c.Store.Get("produtos", J.Id(c.Obj["IdProduto"])).DeepClone()
            }),
            ["DELETE produtos/fornecedor"] = c => c.Store.Delete("fornecedorproduto", c.Id),
            ["POST produtos/fornecedorbusca"] = c => Where(c, "fornecedorproduto", "Codigo", J.Str(c.Obj["Codigo"])).FirstOrDefault(f => J.Is(f, "IdFornecedor", J.Str(c.Obj["IdFornecedor"]))),
            ["GET produtos/codigo"] = c => First(c, "produtos", "Codigo", c.Arg),
            ["GET produtos/grupos"] = c => Distinct(c, "produtos", "Grupo"),
            ["POST produtos/fatorconversao"] = c => c.Save("fatorconversao", c.Obj) != null,
            ["POST produtos/searchconfiguracaofiscal"] = c => EntityStore.Search(c.Store.Read("produtos"), c.Body),

            ["POST relatorio/entidades"] = c => J.Array(c.Store.Read("relatorio").Where(r => c.Arr.Any(e => J.Str(e) == J.Str(r["Entidade"])))),

            ["POST report/print"] = c => Render(Titulo(c, c.Body), c.Body),
            ["POST report/printzip"] = c =>
            {
                using var zip = new MemoryStream();
                using (var archive = new ZipArchive(zip, ZipArchiveMode.Create))
                    foreach (var (info, i) in c.Arr.Select((info, i) => (info, i)))
                        using (var entry = archive.CreateEntry($"{J.Str(info?["FileName"]) ?? $"relatorio{i + 1}"}.pdf").Open())
                            entry.Write(Render(Titulo(c, info), info));
                return zip.ToArray();
            },

            ["GET sangria/caixa"] = c => J.Array(Where(c, "sangria", "Caixa.Id", c.Id)),

            ["POST seriedocumentofiscal/numero"] = c =>
            {
                var serie = c.Store.Get("seriedocumentofiscal", c.Id);
                serie["UltimoNumero"] = (J.Num(serie["UltimoNumero"]) ?? 0) + 1;
                return J.Str(serie["UltimoNumero"]);
            },

            ["POST servico/cancelar"] = c => Set(c, "servico", c.Id, "Cancelado", true),
            ["GET servico/lotes"] = c => J.Array(c.Store.Read("nfse").Where(n => !J.True(n["Autorizada"]) && !J.True(n["Cancelada"]) && !string.IsNullOrEmpty(J.Str(J.At(n, "RetornoEnvioLoteRps.Protocolo"))))
                .Select(n => n["RetornoEnvioLoteRps"])),
            ["GET servico/maisvendidos"] = c => J.Array(J.Nested(c.Store.Read("servico"), "Itens").Where(x => x.Item["Produto"] is JsonObject)
                .GroupBy(x => J.Id(x.Item["Produto"])).OrderByDescending(g => g.Sum(x => J.Dec(x.Item["Quantidade"]))).Take((int)(J.Num(c.Arg) ?? 0)).Select(g => g.First().Item["Produto"])),
            // The query's result goes onto the NFS-e of its lot (and RPS, when given) and onto its service:
            // with a number, the NFS-e is authorized.
            ["POST servico/consultarps"] = c =>
            {
                var autorizada = !string.IsNullOrEmpty(J.Str(c.Obj["Numero"]));
                foreach (var nfse in Where(c, "nfse", "RetornoEnvioLoteRps.Protocolo", J.Str(c.Obj["Protocolo"])).Where(n => c.Obj["NumeroRps"] == null
                    || J.Is(n, "Rps.Numero", J.Str(c.Obj["NumeroRps"])) && (c.Obj["SerieRps"] == null || J.Is(n, "Rps.Serie", J.Str(c.Obj["SerieRps"])))))
                {
                    if (autorizada)
                    {
                        nfse["Numero"] = J.Str(c.Obj["Numero"]);
                        nfse["CodigoVerificacao"] = J.Str(c.Obj["CodigoVerificacao"]);
                        nfse["Autorizada"] = true;
                    }
                    if (nfse["RetornoConsultaLoteRps"] is not JsonObject retorno)
                        nfse["RetornoConsultaLoteRps"] = retorno = new JsonObject { ["Id"] = Guid.NewGuid().ToString() };
                    retorno["SituacaoLoteRps"] = autorizada ? "Autorizado" : c.Obj["SituacaoLote"]?.DeepClone();
                    retorno["MensagemRetorno"] = J.Str(c.Obj["Erro"]);
                    if (c.Store.Find("servico", J.Id(nfse["ServicoId"])) is { } servico)
                        servico["Nfse"] = nfse.DeepClone();
                }
                return true;
            },
            ["POST servico/nfse"] = c =>
            {
                var nfse = c.Save("nfse", c.Obj);
                if (c.Store.Find("servico", J.Id(nfse["ServicoId"])) is { } servico)
                    servico["Nfse"] = nfse.DeepClone();
                return true;
            },
            ["POST servico/xml"] = c => c.Save("xmlnfse", c.Obj) != null,
            ["POST servico/searchnfse"] = c => EntityStore.Search(c.Store.Read("servico"), c.Body),
            ["POST servico/movimento"] = c => Set(c, "servico", J.Id(c.Obj["IdServico"]), "Movimento", c.Store.Get("movimento", J.Id(c.Obj["IdMovimento"]))),

            ["GET templatedashboard/charts"] = Charts.Get,

            ["POST tipopagamento/full"] = c => J.Array(c.Store.Read("tipopagamento").Select(t => ((JsonObject)t.DeepClone()).Also(x =>
                x["FormasPagamento"] = J.Array(c.Store.Read("formapagamento").Where(f => J.Ids(f["IdsTipoPagamento"]).Contains(J.Id(t))))))),

            ["GET titulo/itemtitulo"] = c => ItemTitulo(c, c.Id).Owner,
            ["POST titulo/itens"] = c =>
            {
                // The person searched for is either side of the title.
                var pessoa = J.Id(c.Obj["IdPessoa"]);
                var rows = J.Nested(c.Store.Read("titulo"), "ItemTitulos")
                    .Where(x => pessoa == Guid.Empty || J.Is(x.Owner, "Emitente.Id", pessoa) || J.Is(x.Owner, "Destinatario.Id", pessoa))
                    .Select(x => new JsonObject
                {
                    ["Id"] = x.Item["Id"]?.DeepClone(),
                    ["Codigo"] = x.Owner["Codigo"]?.DeepClone(),
                    ["IdTitulo"] = x.Owner["Id"]?.DeepClone(),
                    ["Cancelado"] = J.True(x.Owner["Cancelado"]),
                    ["ComBoleto"] = (x.Item["Boletos"] as JsonArray)?.Count > 0,
                    ["TipoTitulo"] = J.At(x.Owner, "Natureza.TipoTitulo")?.DeepClone(),
                    ["ItemTitulo"] = Parcela(x.Owner, x.Item)
                }).Where(r => J.True(c.Obj["Cancelados"]) || !J.True(r["Cancelado"]));
                var found = EntityStore.Filter(rows, c.Obj);
                var result = EntityStore.Page(found, c.Obj);
                var pago = found.Sum(r => J.Dec(J.At(r, "ItemTitulo.ValorPago")));
                result["SaldoBaixado"] = pago;
                result["SaldoABaixar"] = found.Sum(r => J.Dec(J.At(r, "ItemTitulo.Valor"))) - pago;
                return result;
            },

            ["POST transferencia/cancelar"] = c => Set(c, "transferencia", c.Id, "Cancelado", true),
            ["POST transferencia/mutuo"] = c =>
            {
                Guid origem = J.Id(c.Obj["IdEmpresa"]), destino = J.Id(c.Obj["IdEmpresaDestino"]);
                var enviadas = c.Store.Entries("transferencia").Where(e => e.Empresa == origem && J.Is(e.Data, "FilialDestino.Id", destino)).Select(e => e.Data);
                var recebidas = c.Store.Entries("transferencia").Where(e => e.Empresa == destino && J.Is(e.Data, "FilialDestino.Id", origem)).Select(e => e.Data);
                var validas = (IEnumerable<JsonObject> t) => t.Where(x => !J.True(x["Cancelado"])).ToList();
                return new JsonObject
                {
                    ["Saldo"] = validas(enviadas).Sum(x => J.Dec(x["Valor"])) - validas(recebidas).Sum(x => J.Dec(x["Valor"])),
                    ["Transferencias"] = J.Array(validas(enviadas).Concat(validas(recebidas)))
                };
            },

            ["POST usuarios/removerempresa"] = c => J.List(Usuario(c), "Empresas").Where(e => J.Id(e) == J.Id(c.Obj["IdEmpresa"])).ToList().All(e => J.List(Usuario(c), "Empresas").Remove(e)),
            ["POST usuarios/editar"] = c =>
            {
                var usuario = Usuario(c);
                foreach (var (from, to) in new[] { ("Imagem", "ImagemProfile"), ("DocIdentificacao", "DocIdentificacao"), ("Nome", "Nome") })
                    if (c.Obj[from] != null)
                        usuario[to] = c.Obj[from]!.DeepClone();
                return true;
            },
            ["POST usuarios/empresa"] = c =>
            {
                var usuario = Usuario(c);
                var perfil = c.Store.Get("perfilusuario", J.Id(c.Obj["IdPerfilUsuario"])).DeepClone();
                usuario["Role"] = c.Obj["Role"]?.DeepClone();
                if (J.Id(c.Obj["IdEmpresa"]) == Guid.Empty)
                    usuario["PerfilUsuario"] = perfil;
                else
                {
                    var links = J.List(usuario, "EmpresasUsuario");
                    links.Where(l => J.Is(l, "Empresa.Id", J.Str(c.Obj["IdEmpresa"]))).ToList().ForEach(l => links.Remove(l));
                    links.Add(new JsonObject { ["Empresa"] = Ref(c, "empresas", c.Obj["IdEmpresa"]), ["PerfilUsuario"] = perfil });
                }
                return true;
            },
            ["GET usuarios/empresasusuario"] = c =>
            {
                var usuario = c.Store.Get("usuarios", c.Id);
                return J.Array(J.Nested([usuario], "Empresas").Select(e => new JsonObject { ["Empresa"] = e.Item.DeepClone(), ["PerfilUsuario"] = PerfilNaEmpresa(usuario, J.Id(e.Item))?.DeepClone() }));
            },
            ["GET usuarios/perfil"] = c => PerfilNaEmpresa(c.Store.Get("usuarios", c.Id), Guid.TryParse(c.Request.Query["idEmpresa"], out var e) ? e : null),
            ["POST usuarios/pin"] = c => (Settings(Usuario(c))["Pinned"] = J.True(c.Obj["Pin"])) != null,
            ["POST usuarios/theme"] = c => (Settings(Usuario(c))["DarkTheme"] = J.True(c.Obj["DarkTheme"])) != null,
            ["POST usuarios/shortcut"] = c =>
            {
                var atalhos = J.List(Settings(Usuario(c)), "Shortcuts");
                atalhos.Where(s => J.Is(s, "Page", J.Str(c.Obj["Page"]))).ToList().ForEach(s => atalhos.Remove(s));
                if (!J.True(c.Obj["Delete"]))
                    atalhos.Add(new JsonObject { ["Page"] = c.Obj["Page"]?.DeepClone() });
                return true;
            },
            ["POST usuarios/novo"] = c =>
            {
                var email = J.Str(c.Obj["Email"]);
                if (string.IsNullOrWhiteSpace(email) || First(c, "usuarios", "Login", email) != null)
                    throw new ApiException(400, "E-mail vazio ou já cadastrado");
                c.Save("usuarios", new JsonObject
                {
                    ["Login"] = email,
                    ["Nome"] = email,
                    ["PerfilUsuario"] = c.Store.Get("perfilusuario", J.Id(c.Obj["IdPerfilUsuario"])).DeepClone(),
                    ["Empresas"] = new JsonArray(Ref(c, "empresas", JsonValue.Create(c.EmpresaAtual)))
                });
                return true;
            },

            ["POST venda/pagamentos"] = c => J.Array((J.At(c.Store.Find("movimento", J.Id(c.Obj["Id"])) ?? c.Store.Find("servico", J.Id(c.Obj["Id"])), "Pagamento.Itens") as JsonArray ?? []).Select(x => x)),
        };

        private static T Also<T>(this T value, Action<T> action)
        {
            action(value);
            return value;
        }
    }
}
