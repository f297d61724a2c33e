/*
 * Shows a routine parameter in the summary grid as one row of name, data type and direction, with
 * an icon picked from its direction.
 */
using System.Collections;
using System.Data;
using System.Collections.Generic;

using Devart.Shell;

using Devart.SytaTor.Compare;
using Devart.SytaTor.DbObjects;
using Devart.SytaTor.SummaryControllers;

namespace Devart.SytaTor.SummaryControllers
{ 
  public abstract class DbParameterSummaryController : DbObjectSummaryController
  {
    public DbParameterSummaryController()
      : base()
    {
    }

    /// <summary>
    /// Input, ReturnValue and InputOutput each get their own image index; Output and any other
    /// direction fall to 1027.
    /// </summary>
    public override int GetIconIndex(ISummaryObject summaryObject)
    {
      switch (((DbParameter)summaryObject).Direction)
      {
        case ParameterDirection.Input:
          return 1026;
        case ParameterDirection.ReturnValue:
          return 1028;
        case ParameterDirection.InputOutput:
          return 1039;
        default:
          return 1027;
      }
    }

    /// <summary>
    /// Row order must match GetPropertySchema column for column: the object itself, image, name,
    /// data type, direction.
    /// </summary>
    public override object[] GetDataRow(ISummaryObject summaryObject)
    {
      var parameter = (DbParameter)summaryObject;

      var row = new ArrayList();
      row.Add(summaryObject);
      row.Add(GetImage(parameter));
      row.Add(parameter.Name);
      row.Add(parameter.DataType);
      row.Add(parameter.Direction);

      return row.ToArray();
    }

    /// <summary>
    /// The first column carries the summary object itself and has no width; the image column has no
    /// caption and is 16 wide.
    /// </summary>
    public override global::System.Collections.Generic.IList<SummaryPropertyColumn> GetPropertySchema(ISummaryObject summaryObject)
    {
      return new SummaryPropertyColumn[]
      {
        new SummaryPropertyColumn("SummaryObject", typeof(ISummaryObject)),
        new SummaryPropertyColumn(null, typeof(System.Drawing.Image), 16),
        new SummaryPropertyColumn(GlossaryRes.Name, typeof(string), 200),
        new SummaryPropertyColumn(GlossaryRes.DataType, typeof(string), 200),
        new SummaryPropertyColumn(GlossaryRes.Direction, typeof(string), 200),
      };
    }
  }
}
