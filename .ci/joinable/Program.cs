// Finds the src/ files that compile together: drops every file with an error and compiles the rest again,
// until none is left with an error; then writes that list into src/Game.csproj between its markers.
// Usage: dotnet run --project .ci/joinable -- src/Game.csproj REFDIR... [--errors FILE]
using System.Text.RegularExpressions;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;

var proj = Path.GetFullPath(args[0]);
var srcDir = Path.GetDirectoryName(proj)!;
string errorsOut = null;
var dlls = new List<string>();
for (int i = 1; i < args.Length; i++)
{
    if (args[i] == "--errors") errorsOut = args[++i];
    else dlls.AddRange(Directory.GetFiles(args[i], "*.dll", SearchOption.AllDirectories));
}
// Files the project file keeps out on purpose: <!-- joinable:out FILE (why) -->
var kept = Regex.Matches(File.ReadAllText(proj), @"<!-- joinable:out (\S+)").Select(m => Path.Combine(srcDir, m.Groups[1].Value)).ToHashSet();
var files = Directory.GetFiles(srcDir, "*.cs", SearchOption.AllDirectories)
    .Where(f => !Regex.IsMatch(f, @"[/\\](bin|obj)[/\\]") && !kept.Contains(f)).OrderBy(f => f, StringComparer.Ordinal).ToList();
var trees = files.ToDictionary(f => f, f => CSharpSyntaxTree.ParseText(File.ReadAllText(f), path: f));
var refs = ((string)AppContext.GetData("TRUSTED_PLATFORM_ASSEMBLIES")!).Split(Path.PathSeparator)
    .Concat(dlls).GroupBy(Path.GetFileName).Select(g => MetadataReference.CreateFromFile(g.First())).ToList();
var options = new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary, allowUnsafe: true);
var inBuild = new HashSet<string>(files);
var firstErrors = new Dictionary<string, List<string>>();
while (true)
{
    var comp = CSharpCompilation.Create("Game", inBuild.Select(f => trees[f]), refs, options);
    var bad = inBuild.AsParallel().Select(f => (f, errs: comp.GetSemanticModel(trees[f]).GetDiagnostics()
        .Where(d => d.Severity == DiagnosticSeverity.Error).Select(d => d.ToString()).ToList()))
        .Where(x => x.errs.Count > 0).ToList();
    var global = comp.GetDiagnostics().Where(d => d.Severity == DiagnosticSeverity.Error && d.Location.SourceTree == null).ToList();
    foreach (var (f, errs) in bad) if (!firstErrors.ContainsKey(f)) firstErrors[f] = errs;
    Console.Error.WriteLine($"{inBuild.Count} files, {bad.Count} with errors, {global.Count} global"
        + (inBuild.Count == files.Count ? ": " + string.Join(" ", bad.Select(b => Path.GetFileName(b.f))) : ""));
    if (bad.Count == 0) break;
    foreach (var (f, _) in bad) inBuild.Remove(f);
}
var rel = inBuild.Select(f => Path.GetRelativePath(srcDir, f).Replace('\\', '/')).OrderBy(f => f, StringComparer.Ordinal).ToList();
var text = File.ReadAllText(proj);
var items = string.Concat(rel.Select(f => $"    <Compile Include=\"{f}\" />\n"));
text = Regex.Replace(text, @"(<!-- joinable:begin -->\n)[\s\S]*?(\s*<!-- joinable:end -->)", m => m.Groups[1].Value + items.TrimEnd('\n') + m.Groups[2].Value);
File.WriteAllText(proj, text);
if (errorsOut != null)
    File.WriteAllLines(errorsOut, firstErrors.OrderBy(k => k.Key).SelectMany(k => k.Value));
Console.WriteLine($"{rel.Count} of {files.Count} files compile together");
