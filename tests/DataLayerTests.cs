// Data-layer tests of the platform stand-in: operatives to SQL, component persistence. Each test uses its own
// small map, schema and seed in a temp folder, so it does not depend on the module's data.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.Core.Search;
using Xunit;

namespace Welririx.Tests.DataLayer
{
    public interface ITstOwner : IComponent
    {
        string OwnerNo { get; set; }
        string Name { get; }
        DateTime? ExpireDate { get; }
        TstItemCollection Items { get; }
        Result LoadByID();
    }

    public interface ITstItem : IComponent
    {
        string Name { get; set; }
        ITstOwner Owner { get; }
        TstResult Result { get; }
        object GetOriginalDataValue(string property);
        Result Add();
        Result Update();
        Result Delete();
    }

    public class TstOwner : BusinessComponent, ITstOwner
    {
        public string OwnerNo { get { return GetValue<string>("OwnerNo"); } set { SetValue("OwnerNo", value); } }
        public string Name { get { return GetValue<string>("Name"); } }
        public DateTime? ExpireDate { get { return GetValue<DateTime?>("ExpireDate"); } }
        public TstItemCollection Items { get { return GetChildren<TstItemCollection>("Items"); } }
    }

    public class TstItem : BusinessComponent, ITstItem
    {
        public string Name { get { return GetValue<string>("Name"); } set { SetValue("Name", value); } }
        public ITstOwner Owner { get { return GetReference<ITstOwner>("Owner"); } }
        public TstResult Result { get { return GetReference<TstResult>("Result"); } }
    }

    public class TstResult : BusinessComponent
    {
        public string Code { get { return GetValue<string>("Code"); } }
    }

    public class TstItemCollection : BusinessComponentCollection<ITstItem>
    {
    }

    [Collection("ServerApplication")]
    public class DataLayerTests
    {
        private const string App = "Test";

        private const string Map = @"<commonids>
  <component id='TstOwner' application='Test' class='Welririx.Tests.DataLayer.TstOwner' table='TOWNER' key='OWNERKEY' code='OWNERNO'>
    <field name='OwnerKey' column='OWNERKEY' type='int'/><field name='OwnerNo' column='OWNERNO'/>
    <field name='Name' column='NAME'/><field name='ExpireDate' column='EXPDT' type='datetime'/>
    <children name='Items' collection='TstItemCollection' column='OWNERKEY'/>
  </component>
  <component id='TstResult' application='Test' class='Welririx.Tests.DataLayer.TstResult' table='TRESULT' key='CODE'>
    <field name='Code' column='CODE'/>
  </component>
  <component id='TstItem' application='Test' class='Welririx.Tests.DataLayer.TstItem' table='TITEM' key='ITEMKEY'>
    <field name='ItemKey' column='ITEMKEY' type='int'/><field name='Name' column='NAME'/>
    <ref name='Owner' component='TstOwner' column='OWNERKEY'/><ref name='Result' component='TstResult' column='RESULT'/>
  </component>
  <collection id='TstItemCollection' class='Welririx.Tests.DataLayer.TstItemCollection' item='TstItem'/>
</commonids>";

        private const string Schema = @"CREATE TABLE TOWNER (OWNERKEY INTEGER PRIMARY KEY, OWNERNO TEXT, NAME TEXT, EXPDT DATETIME);
CREATE TABLE TRESULT (CODE TEXT PRIMARY KEY);
CREATE TABLE TITEM (ITEMKEY INTEGER PRIMARY KEY, NAME TEXT, OWNERKEY INTEGER NOT NULL, RESULT TEXT);
CREATE TABLE ACCESSPATH (ACCESSID INTEGER PRIMARY KEY, PATH TEXT); CREATE TABLE ACCESSGRANT (EMPLOYEEID TEXT, ACCESSID INTEGER);
CREATE TABLE EVENTHANDLER (HANDLERKEY INTEGER PRIMARY KEY, CLASSNAME TEXT, METHODNAME TEXT);";

        private const string Seed = @"INSERT INTO TOWNER VALUES (1,' ',' ',NULL),(2,'A-1','Ann','2030-01-01 00:00:00'),(3,'B-2','Bob',NULL),(4,'C-3','Cy','2000-01-01 00:00:00');
INSERT INTO TRESULT VALUES (' '),('P'),('F');
INSERT INTO TITEM VALUES (2,'i2',2,' '),(3,'i3',3,NULL),(4,'i4',4,'P'),(5,'i5',2,'F'),(6,'i6',3,'');
INSERT INTO ACCESSPATH VALUES (10,'A/B/Status/OPEN'),(11,'A/B/Add'),(12,'A/C'); INSERT INTO ACCESSGRANT VALUES ('E1',10),('E1',11),('E2',12);
INSERT INTO EVENTHANDLER VALUES (5,'Welririx.Tests.DataLayer.DataLayerTests','Sum');";

        public DataLayerTests()
        {
            string dir = Path.Combine(Path.GetTempPath(), "dltest-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "commonids.xml"), Map);
            File.WriteAllText(Path.Combine(dir, "schema.sql"), Schema);
            File.WriteAllText(Path.Combine(dir, "seed.sql"), Seed);
            ServerApplication.DataDirectory = dir;
            Assert.True(ServerApplication.EnsureDatabase().IsSuccess);
        }

        private static IDOperativeByCommonID Op(string path, ComparisonOperator op, object value = null)
        {
            return value == null ? new IDOperativeByCommonID(App, path, op) : new IDOperativeByCommonID(App, path, op, value);
        }

        private static DBOperativeCollection Ops(params IDOperative[] ops)
        {
            DBOperativeCollection c = new DBOperativeCollection();
            foreach (IDOperative o in ops) c.Add(o);
            return c;
        }

        private static int[] Keys(params DBOperativeCollection[] where)
        {
            TstItemCollection items = new TstItemCollection();
            Result r = where.Length == 1 ? items.Load(where[0]) : items.Load(where[0], where[1]);
            Assert.False(r.HasFailed, r.Description);
            return items.Select(x => (int)x.PrimaryKey).ToArray();
        }

        [Fact]
        public void NestsJoinMembersByTheirOrJoinerAndTheNestByTheOther()
        {
            // (AND, OR) as the result-code popup passes it and (Or, And) as the to-do list passes it both mean
            // "name <> i4 AND (Ann OR P)".
            foreach (Concatinator[] j in new[] { new[] { Concatinator.AND, Concatinator.OR }, new[] { Concatinator.Or, Concatinator.And } })
            {
                Assert.Equal(new[] { 2, 5 }, Keys(Ops(Op("TstItem.Name", ComparisonOperator.NotEqual, "i4"),
                    new IDOpNestCollection(Ops(Op("TstItem.Owner.Name", ComparisonOperator.EQ, "Ann"), Op("TstItem.Result.Code", ComparisonOperator.EQ, "P")),
                        j[0], j[1]))));
            }
            // Two Or-type joiners: the nest is ORed to what precedes.
            Assert.Equal(new[] { 2, 4, 5 }, Keys(Ops(Op("TstItem.Name", ComparisonOperator.EQ, "i4"),
                new IDOpNestCollection(Ops(Op("TstItem.Owner.Name", ComparisonOperator.EQ, "Ann")), Concatinator.Union, Concatinator.OR))));
            // (Bob Union Cy) then a plain operative: plain operatives join with AND.
            Assert.Equal(new[] { 3, 6 }, Keys(Ops(new IDOpNestCollection(Ops(Op("TstItem.Owner.Name", ComparisonOperator.Equal, "Bob"),
                Op("TstItem.Owner.Name", ComparisonOperator.Equal, "Cy")), Concatinator.Union, Concatinator.And),
                Op("TstItem.Result.Code", ComparisonOperator.IsNull, "null"))));
            Assert.Equal(new[] { 3, 6 }, Keys(Ops(Op("TstItem.Owner.OwnerNo", ComparisonOperator.StartsWith, "B"))));
        }

        [Fact]
        public void BlankOrNullResultCodeSearch()
        {
            // Result code null (no row or NULL key), empty or a single space: the three forms of "no result".
            DBOperativeCollection blank = Ops(Op("TstItem.Result.Code", ComparisonOperator.ISNULL),
                Op("TstItem.Result.Code", ComparisonOperator.ISEQUALTO, ""), Op("TstItem.Result.Code", ComparisonOperator.ISEQUALTO, " "));
            Assert.Equal(new[] { 2, 3, 6 }, Keys(Ops(new IDOpNestCollection(blank, Concatinator.OR, Concatinator.NONE))));
            Assert.Equal(new[] { 2 }, Keys(Ops(Op("TstItem.Result", ComparisonOperator.EqualTo, Moniker.BLANK))));
        }

        [Fact]
        public void InAndNotInLists()
        {
            Assert.Equal(new[] { 2, 4 }, Keys(Ops(Op("TstItem.ItemKey", ComparisonOperator.InArray, new ArrayList { 2, 4, 99 }))));
            Assert.Equal(new[] { 3, 5, 6 }, Keys(Ops(Op("TstItem.ItemKey", ComparisonOperator.NotIn, new ArrayList { 2, 4 }))));
            Assert.True(new TstItemCollection().Load(Ops(Op("TstItem.ItemKey", ComparisonOperator.InArray, new ArrayList()))).IsNoDataFound);
        }

        [Fact]
        public void LambdaConditionsOnComponentPaths()
        {
            DateTime cutoff = new DateTime(2020, 1, 1);
            DBOperativeCollection after = new DBOperativeCollection();
            after.Add((ITstItem o) => o.Owner.ExpireDate > cutoff.AddDays(1));
            Assert.Equal(new[] { 2, 5 }, Keys(after));
            DBOperativeCollection either = new DBOperativeCollection();
            either.Add((ITstItem o) => o.Owner.ExpireDate > cutoff);
            either.Add((ITstItem o) => o.Owner.ExpireDate == null);
            Assert.Equal(new[] { 2, 3, 5, 6 }, Keys(Ops(Op("TstItem.Name", ComparisonOperator.NotEqual, "i9"),
                new IDOpNestCollection(either, Concatinator.Or, Concatinator.And))));
        }

        [Fact]
        public void FreeFormSqlAndTableOperatives()
        {
            Assert.Equal(new[] { 4 }, Keys(Ops(new IDOperative(App, "TITEM")), Ops(new IDOpFreeForm(" TITEM.RESULT = 'P'"))));
            Assert.Equal(new[] { 3, 6 }, Keys(Ops(new IDOperative(App, "TOWNER")),
                Ops(new IDOpFreeForm("TOWNER.OWNERKEY = TITEM.OWNERKEY AND TOWNER.NAME = 'Bob'"))));
            Assert.True(new TstItemCollection().Load(Ops(new IDOpFreeForm("TITEM.RESULT = 'X'"))).IsNoDataFound);
        }

        [Fact]
        public void SelectsNameColumnsByDatabaseNameOrAlias()
        {
            SqlBuilder b = new SqlBuilder(new DBProvider());
            b.InitializeQuery();
            b.SetAllWhereOperatives(Ops(Op("TstItem.Owner.Name", ComparisonOperator.Equals, "Bob")));
            b.AddSelectColumn(App, "TstItem.ItemKey");
            b.AddSelectColumn(App, "TstItem.Owner.Name");
            b.AddSelectColumn(App, "TstItem.Owner");
            b.AddOrderBy(App, "TstItem.Name");
            DataSetPager pager;
            Assert.True(b.ExecuteSql(out pager).IsSuccess);
            DataTablePager t = pager.Tables[0];
            Assert.Equal(new[] { "ITEMKEY", "NAME", "OWNERKEY" }, t.Columns.Cast<System.Data.DataColumn>().Select(c => c.ColumnName));
            Assert.Equal(new object[] { 3, "Bob", 3, 6, "Bob", 3 }, t.Rows.Cast<System.Data.DataRow>().SelectMany(r => r.ItemArray));
            DataTablePager q;
            Assert.True(DataQuery.Select(App, new[] { new KeyValuePair<string, string>("OWNER", "TstItem.Owner.OwnerNo") },
                Ops(Op("TstItem.ItemKey", ComparisonOperator.EQ, 4)), out q).IsSuccess);
            Assert.Equal("C-3", q.Rows[0]["OWNER"]);
        }

        public static object Sum(int a, int b)
        {
            return a + b;
        }

        [Fact]
        public void RightsComeFromGrantedPathsAndEventsFromHandlerRows()
        {
            ServerApplication.SetCurrentUser("E1");
            Welririx.Core.AccessControl.IAccessUser u = ServerApplication.CurrentUser;
            Assert.True(u.HasAccess("A", "", "B", "Add"));
            Assert.False(u.HasAccess("A", "C"));
            Assert.True(u.HaveAccRight("A/B/Add", "A/B/Status/" + "OPEN"));
            Assert.False(u.HaveAccRight("A/B/Add", "A/B/Status/"));
            Result found;
            u.GetAccessId(new[] { "A", "X" }, out found);
            Assert.True(found.HasFailed);
            string path = null;
            Assert.True(u.GetAccPath(12, ref path).IsSuccess);
            Assert.Equal("A/C", path);
            Assert.False(u.HasPurchasedServerLicense("Asset"));
            object ret;
            Assert.True(ServerApplication.InvokeSpecificEvent(5, u.UserInfo, out ret, 2, 3).IsSuccess);
            Assert.Equal(5, ret);
            Assert.True(ServerApplication.InvokeSpecificEvent(1, u.UserInfo, out ret, 2, 3).IsSuccess);
            Assert.Null(ret);
        }

        [Fact]
        public void ComponentRoundTripWithReference()
        {
            ITstItem item = ServerApplication.NewComponent<ITstItem>(null);
            item.Name = "new";
            item.Owner.PrimaryKey = 3;
            Assert.True(item.Add().IsSuccess);
            Assert.Equal(7, item.PrimaryKey);

            ITstItem again = ServerApplication.NewComponent<ITstItem>(null);
            again.PrimaryKey = 7;
            Assert.True(again.LoadByKey().IsSuccess);
            Assert.Equal("Bob", again.Owner.Name);
            Assert.Equal(" ", again.Result.Code);
            again.Name = "changed";
            again.Owner.PrimaryKey = 2;
            Assert.Equal("new", again.GetOriginalDataValue("Name"));
            Assert.True(again.Update().IsSuccess);

            ITstOwner ann = ServerApplication.NewComponent<ITstOwner>(null);
            ann.OwnerNo = "A-1";
            Assert.True(ann.LoadByID().IsSuccess);
            Assert.Equal(2, ann.PrimaryKey);
            Assert.True(ann.Items.Load().IsSuccess);
            Assert.Equal(new[] { 2, 5, 7 }, ann.Items.Select(x => (int)x.PrimaryKey));
            Assert.Equal("changed", ann.Items.Last().Name);

            Assert.True(again.Delete().IsSuccess);
            Assert.True(again.LoadByKey().IsNoDataFound);
        }
    }
}
