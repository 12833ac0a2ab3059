// Stand-in for SharpMap's feature rows, which NuGet does not serve: a DataRow whose table holds
// the .dbf's fields as columns in file order, with the record's geometry beside it.
using System.Data;
using SharpMap.Geometries;

namespace SharpMap.Data
{
    public class FeatureDataTable : DataTable
    {
        protected override System.Type GetRowType()
        {
            return typeof(FeatureDataRow);
        }

        protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
        {
            return new FeatureDataRow(builder);
        }
    }

    public class FeatureDataRow : DataRow
    {
        internal FeatureDataRow(DataRowBuilder builder) : base(builder)
        {
        }

        public Geometry Geometry { get; set; }
    }
}
