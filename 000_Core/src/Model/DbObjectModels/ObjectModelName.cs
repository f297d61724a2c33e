using System.Collections.Specialized;
using System.Linq;

namespace Devart.SytaTor.DbObjectModels
{
  /// <summary>
  /// A model's name (parts 008, 015, 016): the name as given, the parts that qualify it ("Database", "Schema"), and the
  /// name as the provider's converter writes it, alone or qualified.
  /// </summary>
  public class ObjectModelName
  {
    private readonly ISchemaObjectNameConverter nameConverter;

    public ObjectModelName(ISchemaObjectNameConverter nameConverter)
    {
      this.nameConverter = nameConverter;
      Parts = new NameValueCollection();
    }

    public string Name { get; set; }

    public NameValueCollection Parts { get; }

    public string ValidName => Validate(Name);

    public string ValidFullName =>
      string.Join(".", new[] { Parts["Database"], Parts["Schema"], Name }.Where(p => !string.IsNullOrEmpty(p)).Select(Validate));

    private string Validate(string name)
    {
      return nameConverter == null || string.IsNullOrEmpty(name) ? name : nameConverter.Validate(name, ValidateOptions.QuoteIfNeeded);
    }

    public override string ToString() => Name;
  }
}
