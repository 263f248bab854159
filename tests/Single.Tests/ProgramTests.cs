/*
 * Checks the program's wiring from its own assembly file rather than from loaded types. Instrucoes
 * decodes a method's IL into opcode and operand pairs, and NomeMetodo, ArgumentoGenerico, Textos
 * and Local turn those operands into called-method names, generic type arguments, string literals
 * and local indices. The test uses them three ways: each page XAML needs a compiled BAML resource,
 * each menu icon needs both variants, and each view model PageFactory requests needs a
 * registration in the same provider by App.
 */
using System.ComponentModel;
using System.Reflection;
using System.Reflection.Emit;
using System.Reflection.Metadata;
using System.Reflection.Metadata.Ecma335;
using System.Reflection.PortableExecutable;
using System.Resources;
using Single.ModelView;

namespace Single.Tests
{
    /// <summary>
    /// Reads the compiled program without starting WPF: its XAML resources, and the IL of the
    /// methods that name pages and view models (read from the metadata, as App and the views
    /// cannot be loaded as types without the WPF runtime).
    /// </summary>
    public class ProgramTests
    {
        private static readonly Assembly Programa = typeof(Program).Assembly;
        /// <summary>
        /// The reader keeps the file stream open as long as these statics live, since Meta and
        /// GetMethodBody read through it.
        /// </summary>
        private static readonly PEReader Pe = new(File.OpenRead(Programa.Location));
        private static readonly MetadataReader Meta = Pe.GetMetadataReader();
        /// <summary>
        /// Keys each opcode by its 16-bit Value: one-byte opcodes by their byte, two-byte ones as
        /// 0xFE00 combined with the second byte, cast to short.
        /// </summary>
        private static readonly Dictionary<short, OpCode> OpCodesPorValor = typeof(OpCodes).GetFields(BindingFlags.Public | BindingFlags.Static)
            .Select(x => (OpCode)x.GetValue(null)!).ToDictionary(x => x.Value);

        /// <summary>
        /// Finds the type by simple name (Single throws on none or several) and decodes every
        /// method of that name, overloads included. One-byte operands come back unsigned,
        /// eight-byte ones as 0, and a switch with its target table is skipped as one unit.
        /// </summary>
        private static IEnumerable<(OpCode Op, int Operando)> Instrucoes(string tipo, string? metodo = null)
        {
            var definicao = Meta.TypeDefinitions.Select(Meta.GetTypeDefinition).Single(x => Meta.GetString(x.Name) == tipo);
            foreach (var m in definicao.GetMethods().Select(Meta.GetMethodDefinition).Where(x => metodo == null || Meta.GetString(x.Name) == metodo))
            {
                byte[] il = Pe.GetMethodBody(m.RelativeVirtualAddress).GetILBytes()!;
                for (int i = 0; i < il.Length;)
                {
                    // A leading 0xFE marks a two-byte opcode; ++i consumes the first byte so the
                    // following i++ steps past the second.
                    var op = OpCodesPorValor[il[i] == 0xFE ? (short)(0xFE00 | il[++i]) : il[i]];
                    i++;
                    int tamanho = op.OperandType switch
                    {
                        OperandType.InlineNone => 0,
                        OperandType.ShortInlineBrTarget or OperandType.ShortInlineI or OperandType.ShortInlineVar => 1,
                        OperandType.InlineVar => 2,
                        OperandType.InlineI8 or OperandType.InlineR => 8,
                        OperandType.InlineSwitch => 4 + 4 * BitConverter.ToInt32(il, i),
                        _ => 4,
                    };
                    // For example ldloc.s 3 has a ShortInlineVar operand, so the value is the
                    // single byte 3.
                    yield return (op, tamanho switch { 1 => il[i], 2 => BitConverter.ToUInt16(il, i), 4 => BitConverter.ToInt32(il, i), _ => 0 });
                    i += tamanho;
                }
            }
        }

        private static bool Chamada(OpCode op) => op == OpCodes.Call || op == OpCodes.Callvirt;

        /// <summary>
        /// A generic instantiation is unwrapped to its generic method first. The name then comes
        /// from the definition for methods of this assembly, or from the member reference
        /// otherwise.
        /// </summary>
        private static string NomeMetodo(int token)
        {
            var h = MetadataTokens.EntityHandle(token);
            if (h.Kind == HandleKind.MethodSpecification)
                h = Meta.GetMethodSpecification((MethodSpecificationHandle)h).Method;
            return Meta.GetString(h.Kind == HandleKind.MethodDefinition ? Meta.GetMethodDefinition((MethodDefinitionHandle)h).Name : Meta.GetMemberReference((MemberReferenceHandle)h).Name);
        }

        // The name of the first type argument of a generic method call (GetService<T>, AddSingleton<T, ...>).
        private static string ArgumentoGenerico(int token)
        {
            // The method-spec signature is the generic-instance calling convention byte, the
            // compressed argument count, then each argument; only the first argument's type code
            // and def or ref handle are read, giving a name without namespace.
            var blob = Meta.GetBlobReader(Meta.GetMethodSpecification((MethodSpecificationHandle)MetadataTokens.EntityHandle(token)).Signature);
            blob.ReadByte();
            blob.ReadCompressedInteger();
            blob.ReadSignatureTypeCode();
            var h = blob.ReadTypeHandle();
            return Meta.GetString(h.Kind == HandleKind.TypeDefinition ? Meta.GetTypeDefinition((TypeDefinitionHandle)h).Name : Meta.GetTypeReference((TypeReferenceHandle)h).Name);
        }

        /// <summary>
        /// Each ldstr operand is a user-string token, read back as the literal text.
        /// </summary>
        private static IEnumerable<string> Textos(string tipo, string? metodo = null) =>
            Instrucoes(tipo, metodo).Where(x => x.Op == OpCodes.Ldstr).Select(x => Meta.GetUserString(MetadataTokens.UserStringHandle(x.Operando)));

        /// <summary>
        /// Short forms such as "ldloc.2" take the trailing digit; "ldloc.s" also has prefix length
        /// + 2 but ends in 's', so it and "ldloc" take the operand. "ldloca" forms match the prefix
        /// too.
        /// </summary>
        private static int? Local(OpCode op, int operando, string prefixo) =>
            !op.Name!.StartsWith(prefixo) ? null : op.Name.Length == prefixo.Length + 2 && char.IsDigit(op.Name[^1]) ? op.Name[^1] - '0' : operando;

        [Fact]
        public void Programa_HasTheXamlOfEveryPageAndRegistersEveryViewModelPageFactoryHandsOut()
        {
            // WPF stores compiled XAML under lowercased .baml keys, hence the lowercasing below.
            var recursos = new HashSet<string>();
            using (var leitor = new ResourceReader(Programa.GetManifestResourceStream("Single.g.resources")!))
                for (var e = leitor.GetEnumerator(); e.MoveNext();)
                    recursos.Add((string)e.Key);

            // Every public static field of Pages needs a Description, or the null-forgiving access
            // throws.
            var xaml = typeof(Pages).GetFields(BindingFlags.Public | BindingFlags.Static).Select(x => x.GetCustomAttribute<DescriptionAttribute>()!.Description)
                .Concat(Textos("ItemMenuFactory").Where(x => x.EndsWith(".xaml")));
            var semBaml = xaml.Where(x => !recursos.Contains(Path.ChangeExtension(x, ".baml").ToLowerInvariant())).ToList();
            Assert.Empty(semBaml);
            // The menu icons: "\Resources\" + a folder name + "-branco" in the dark theme + ".png".
            var icones = Textos("ItemMenuFactory", "GetImageSourceFromPage").Where(x => char.IsLetter(x[0])).SelectMany(x => new[] { $"resources/{x}.png", $"resources/{x}-branco.png" });
            // The leading-letter filter drops path pieces such as "\Resources\" and "-branco",
            // leaving only folder names.
            var semIcone = icones.Where(x => !recursos.Contains(x)).ToList();
            Assert.Empty(semIcone);

            // Registrations: the ServiceCollection local each AddSingleton or SetServices call receives,
            // named by the property (Services, ServicesDialog) that its provider is stored in.
            var noSetServices = Instrucoes("App", "SetServices").Where(x => Chamada(x.Op) && NomeMetodo(x.Operando) == "AddSingleton").Select(x => ArgumentoGenerico(x.Operando)).ToList();
            // The types SetServices registers are read first, so that a SetServices call in
            // ConfigureServices counts them on the collection it receives.
            var porLocal = new List<(int Local, string Tipo)>();
            var containers = new Dictionary<int, string>();
            // The last local loaded before a call is taken as that call's receiver; -1 means none
            // was loaded yet.
            int ultimoLocal = -1;
            foreach (var (op, operando) in Instrucoes("App", "ConfigureServices"))
            {
                if (Local(op, operando, "ldloc") is int local)
                    ultimoLocal = local;
                else if (Chamada(op) && NomeMetodo(operando) is var nome)
                {
                    if (nome == "AddSingleton")
                        porLocal.Add((ultimoLocal, ArgumentoGenerico(operando)));
                    else if (nome == "SetServices")
                        porLocal.AddRange(noSetServices.Select(x => (ultimoLocal, x)));
                    else if (nome is "set_Services" or "set_ServicesDialog")
                        containers[ultimoLocal] = nome[4..];
                }
            }
            // A registration on a local never stored in Services or ServicesDialog has no key here
            // and makes the test throw.
            var registrados = porLocal.Select(x => (containers[x.Local], x.Tipo)).ToHashSet();

            var pedidos = new List<(string Container, string Tipo)>();
            string? container = null;
            // Each GetService call is paired with the most recent provider getter before it; one
            // seen before any getter pairs with null and never matches.
            foreach (var (op, operando) in Instrucoes("PageFactory").Where(x => Chamada(x.Op)))
            {
                string nome = NomeMetodo(operando);
                if (nome is "get_Services" or "get_ServicesDialog")
                    container = nome[4..];
                else if (nome is "GetService" or "GetRequiredService")
                    pedidos.Add((container!, ArgumentoGenerico(operando)));
            }

            // A known dialog request must be found, so the check below cannot pass on an empty
            // list.
            Assert.Contains(("ServicesDialog", "ReajusteICMSViewModel"), pedidos);
            var naoRegistrados = pedidos.Where(x => !registrados.Contains(x)).ToList();
            Assert.Empty(naoRegistrados);
        }
    }
}
