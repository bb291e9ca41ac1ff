/*
 * Unit tests, run by xUnit, that pin the expected behaviour of ClassLib helpers: the
 * post-deserialization walk, value conversions with sentinel results, delimited-list and SQL
 * filter text, DataSet relation removal, colour and depth-overlap arithmetic, double comparison
 * and a delegate-based equality comparer. Most tests only call static methods and check results.
 * The controller test changes the static MVCCore.MainAppController and sets it back to null in a
 * finally block so that other tests still see the fallback.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Xml.Serialization;
using ClassLib;
using Xunit;

public class UtilityTests
{
    /// <summary>
    /// Counts calls to AfterDeserialze so that a test can check each object was visited exactly
    /// once.
    /// </summary>
    public class Versioned : IXmlVersioned
    {
        public int XmlVersion { get; set; }
        public int Calls;
        public void AfterDeserialze(IXmlVersioner versioner) { Calls++; }
    }

    /// <summary>
    /// Reaches Versioned objects through a field, a property, an XmlIgnore field, a list and a self
    /// reference, so one graph covers each route the versioner may follow.
    /// </summary>
    public class Node : Versioned
    {
        public Versioned Field = new Versioned();
        public Versioned Property { get; set; } = new Versioned();
        [XmlIgnore] public Versioned Ignored = new Versioned();
        public List<Versioned> Items = new List<Versioned> { new Versioned() };
        public Node Parent;
    }

    [Fact]
    public void XmlVersioning_VisitsEveryReachableObjectOnceAndSkipsXmlIgnore()
    {
        var root = new Node();
        // The self reference makes a cycle, and adding Field to Items makes one object reachable
        // twice; the expected counts of 1 show that visited objects are tracked rather than
        // revisited.
        root.Parent = root;
        root.Items.Add(root.Field);

        new XmlVersioner().AfterDeserialize(root);

        Assert.Equal(1, root.Calls);
        Assert.Equal(1, root.Field.Calls);
        Assert.Equal(1, root.Property.Calls);
        Assert.Equal(1, root.Items[0].Calls);
        // Ignored stays at zero because its field carries XmlIgnore.
        Assert.Equal(0, root.Ignored.Calls);
    }

    [Fact]
    public void ValueConversion_ConvertsAndGivesSentinelsForNullDBNullAndBadInput()
    {
        Assert.Equal("5", Utility.CStr(5));
        Assert.Null(Utility.CStr(DBNull.Value));
        Assert.Equal(new DateTime(2020, 1, 2), Utility.CDate(new DateTime(2020, 1, 2)));
        Assert.Equal(Utility.EMPTYDATE, Utility.CDate("not a date"));
        Assert.Equal(12, Utility.CInt("12"));
        // 3000000000 is above int.MaxValue (2147483647), so the expected result is the EMPTYINT
        // sentinel instead of an overflow.
        Assert.Equal(Utility.EMPTYINT, Utility.CInt(3000000000L));
        Assert.Equal(Utility.EMPTYINT, Utility.CInt(null));
        Assert.Equal(2.5m, Utility.CDec(2.5));
        Assert.Equal(Utility.EMPTYDEC, Utility.CDec(DBNull.Value));
        // "yes" and 1 both count as true, while "0" and DBNull count as false.
        Assert.True(Utility.CBool("yes"));
        Assert.True(Utility.CBool(1));
        Assert.False(Utility.CBool("0"));
        Assert.False(Utility.CBool(DBNull.Value));
        // Whitespace and the EMPTYINT sentinel count as empty, but 0 is a real value.
        Assert.True(Utility.isEmpty("  "));
        Assert.True(Utility.isEmpty(Utility.EMPTYINT));
        Assert.False(Utility.isEmpty(0));
    }

    [Fact]
    public void DelimitedLists_QuoteAndCompress()
    {
        // Entries are trimmed and the empty entry between ",," is dropped before joining, as in "
        // a, b ,,c " becoming a,b,c.
        Assert.Equal("'a','b','c'", Utility.QuoteDelimList(" a, b ,,c "));
        Assert.Equal("a,b,c", Utility.CompressDelimList(" a, b ,,c "));
    }

    [Fact]
    public void RelationRemoval_RemovesTheRelationAndItsConstraintsButKeepsAPrimaryKey()
    {
        var data = new DataSet();
        var parent = data.Tables.Add("Parent");
        var id = parent.Columns.Add("Id", typeof(int));
        var code = parent.Columns.Add("Code", typeof(string));
        parent.PrimaryKey = new[] { id };
        var child = data.Tables.Add("Child");
        var parentId = child.Columns.Add("ParentId", typeof(int));
        var parentCode = child.Columns.Add("ParentCode", typeof(string));
        // Each added relation creates a foreign key on Child and reuses or creates a unique
        // constraint on Parent; ById reuses the primary key, while ByCode adds a new unique
        // constraint on Code.
        data.Relations.Add("ById", id, parentId);
        data.Relations.Add("ByCode", code, parentCode);

        Utility.RemoveRelation(data, "ById");
        Utility.RemoveRelation(data, "ByCode");
        // An unknown relation name is expected to be ignored without throwing.
        Utility.RemoveRelation(data, "Missing");

        Assert.Empty(data.Relations);
        Assert.Empty(child.Constraints);
        var kept = Assert.Single(parent.Constraints);
        // Only the primary-key constraint remains on Parent, so removal drops the unique
        // constraint that came with ByCode but keeps the key.
        Assert.True(((UniqueConstraint)kept).IsPrimaryKey);
    }

    [Fact]
    public void OldRGBColours_SwapRedAndBlue()
    {
        // The old format keeps red in the low byte, so 0x0000FF is red once red and blue are
        // swapped.
        Assert.Equal(Color.Red.ToArgb(), Utility.GetARGBFromOldRGB(0x0000FF));
        Assert.Equal(0x0000FF, Utility.GetOldRGBFromColor(Color.Red));
    }

    [Fact]
    public void OverlapThickness_OverlapOrNaN()
    {
        // The intervals 100–200 and 150–300 share 150–200, giving 50; touching at 200 gives 0, and
        // a gap or a reversed first interval gives NaN.
        Assert.Equal(50, Utility.GetOverlappedThicknessMD(100, 200, 150, 300));
        Assert.Equal(0, Utility.GetOverlappedThicknessMD(100, 200, 200, 300));
        Assert.True(double.IsNaN(Utility.GetOverlappedThicknessMD(100, 200, 250, 300)));
        Assert.True(double.IsNaN(Utility.GetOverlappedThicknessMD(200, 100, 150, 300)));
        Assert.Equal(50, Utility.GetOverlappedThicknessMD(100, 200, 150, 300, false));
        // With the flag set to true, these inputs are expected to give 0 and NaN rather than the
        // plain overlap.
        Assert.Equal(0, Utility.GetOverlappedThicknessMD(100, 200, 150, 999, true));
        Assert.True(double.IsNaN(Utility.GetOverlappedThicknessMD(100, 200, 250, 250, true)));
    }

    [Fact]
    public void SQLFilterText_QuotesNamesAndDoublesQuotesInValues()
    {
        // A false flag wraps names in double quotes and a true flag in square brackets; a quote or
        // bracket inside a name is doubled, and so is a single quote inside a value.
        Assert.Equal("\"col\" IN ('a' , 'b''c')", SQLGenerator.ConstructInString(new[] { "a", "b'c" }, "col", false));
        Assert.Equal("", SQLGenerator.ConstructInString(new[] { "a" }, "", false));
        Assert.Equal("[name] <> 'O''Hara'", SQLGenerator.ConstructFilterString("name", FilterOperation.NotEqual, "O'Hara", true));
        Assert.Equal("\"name\" = 'x'", SQLGenerator.ConstructFilterString("name", FilterOperation.Equal, "x", false));
        // The double space in "NOT  IN" is part of the exact output that is expected.
        Assert.Equal("[x]]y] NOT  IN ('a')", SQLGenerator.ConstructFilterStringMulti("x]y", FilterOperation.NotEqual, new[] { "a" }, true));
        Assert.Equal("\"a\"\"b\" IN ('1' , '2')", SQLGenerator.ConstructFilterStringMulti("a\"b", FilterOperation.Equal, new[] { "1", "2" }, false));
    }

    class Controller : IMainAppController
    {
        /// <summary>
        /// These members return fixed values because only the identity of the object is checked.
        /// </summary>
        public SecurityController SecurityController { get { return null; } }
        public IMainAppView MainAppView { get { return null; } }
        public TimeLog TimeLog { get { return null; } }
        public bool DisplayDepthUnitMetric { get { return false; } }
    }

    [Fact]
    public void MainAppController_IsADoNothingDefaultUntilOneIsSet()
    {
        // Before any controller is set, each read returns the same fallback, whose status bar
        // accepts text without effect.
        var fallback = MVCCore.MainAppController;
        Assert.Same(fallback, MVCCore.MainAppController);
        Assert.True(fallback.DisplayDepthUnitMetric);
        Assert.Equal(IntPtr.Zero, fallback.MainAppView.Handle);
        Assert.False(fallback.MainAppView.StatusBar.TimedUpdateMode);
        fallback.MainAppView.StatusBar.SetStatusText("ignored");
        Assert.Same(fallback.SecurityController, fallback.SecurityController);

        var controller = new Controller();
        MVCCore.MainAppController = controller;
        try
        {
            Assert.Same(controller, MVCCore.MainAppController);
        }
        finally
        {
            // Setting null here restores the fallback for later tests.
            MVCCore.MainAppController = null;
        }
        Assert.Same(fallback, MVCCore.MainAppController);
    }

    [Fact]
    public void DoubleComparison_OnlyTheSubnormalBottomCountsAsZero()
    {
        Assert.True(DoubleHelper.IsZero(0));
        // -1e-323 is subnormal and counts as zero, but 1e-300 is a normal double and does not.
        Assert.True(DoubleHelper.IsZero(-1e-323));
        Assert.False(DoubleHelper.IsZero(1e-300));
        Assert.True(DoubleHelper.Equal(1.5, 1.5));
        // 0.1 + 0.2 differs from 0.3 only in the last bits, and Equal is expected to treat them as
        // different.
        Assert.False(DoubleHelper.Equal(0.1 + 0.2, 0.3));
    }

    [Fact]
    public void EqualityByDelegates_HashSetFindsEqualItems()
    {
        var comparer = new DelegateEqualityComparer<string>(
            (a, b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase),
            s => s.ToUpperInvariant().GetHashCode());
        var set = new HashSet<string>(comparer) { "abc" };
        Assert.Contains("ABC", set);
        Assert.False(set.Add("aBc"));
        Assert.DoesNotContain("abd", set);
    }
}
