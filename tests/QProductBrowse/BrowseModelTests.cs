/*
 * Tests for the browser's model classes that need no database files. They cover how the browse
 * settings map market areas and build the content filter, how a product id is read from a search
 * item's id, and how size names compare with the numbers inside them. They also check unit
 * conversion of operation points, keeping one operation point per process, and the language code
 * lookup.
 */
using System;
using System.Collections.Generic;
using MagiQpdSrv;
using QProductBrowse;
using QProductBrowse.Common;
using Xunit;
using CUnits = QProductBrowse.Common.CUnits;

namespace Tests.ProductBrowse
{
    public class BrowseModelTests
    {
        [Theory]
        [InlineData("FIN", "Finland", "FIN")]
        [InlineData("*", "All", "")]
        public void BrowseSettings_MapMarketAreasByCodeAndName(string code, string name, string codeOfName)
        {
            CBrowseSettings settings = new CBrowseSettings(new List<int> { 1001 }, CloudMode.Local);
            Assert.Equal(name, settings.marketAreaNameByCode(code));
            Assert.Equal(codeOfName, settings.marketAreaCodeByName(name));
        }

        [Fact]
        public void BrowseSettings_RejectUnknownMarketAreaAndMissingPartClass()
        {
            // An empty part class list is refused when the settings are built.
            Assert.Throws<ArgumentException>(() => new CBrowseSettings(new List<int>(), CloudMode.Local));
            CBrowseSettings settings = new CBrowseSettings(new List<int> { 1001 }, CloudMode.Local);
            Assert.Throws<ArgumentException>(() => settings.marketAreaNameByCode("XYZ"));
            // Names must match exactly; the misspelt "Finnland" is unknown and throws.
            Assert.Throws<ArgumentException>(() => settings.marketAreaCodeByName("Finnland"));
        }

        [Fact]
        public void BrowseSettings_ContentFilterTakesManufacturerAndNonEmptyAttributes()
        {
            CBrowseSettings settings = new CBrowseSettings(new List<int> { 1001 }, CloudMode.Local);
            // contentFilter stays null until a manufacturer is set; an attribute with an empty
            // value does not create it.
            Assert.Null(settings.contentFilter);
            settings.addAttributeFilter(13, "");
            Assert.Null(settings.contentFilter);

            settings.manufacturerFilter = "Acme";
            settings.addAttributeFilter(12, "Steel");
            var filter = settings.contentFilter;
            Assert.Equal("Acme", filter.manufacturer);
            // Attribute 13 was added with an empty value and is left out; only 12 is kept.
            Assert.Equal(new List<int> { 12 }, filter.attributeFilter.attributeIds);
            Assert.Equal("Steel", filter.attributeFilter[12]);
        }

        [Theory]
        [InlineData("size;a.pdbx;1001;0;FAM;SZ", "SZ")]
        [InlineData("size;a.pdbx;1001;3;FAM;SZ", "FAM")]
        [InlineData("size;a.pdbx;1001;x;FAM;SZ", "")]
        [InlineData("size;a.pdbx", "")]
        [InlineData("subfamily;a.pdbx;1001;0;SUB;", "SUB")]
        [InlineData("class;a.pdbx;1001;0;CL;", "")]
        public void ProductItemUtils_ProductIdByItemKind(string id, string productId)
        {
            Assert.Equal(productId, CProductItemUtils.productId(new CProductSearchItem { id = id }));
        }

        [Theory]
        [InlineData("12", "7", 1)]
        [InlineData("DN20", "DN100", -1)]
        [InlineData("A-200/160", "A-100/160", 1)]
        [InlineData("Q90", "Q100", -1)]
        [InlineData("b", "a", 1)]
        public void SizeItem_CompareToOrdersNumbersInNames(string name, string other, int sign)
        {
            Assert.Equal(sign, Math.Sign(new CSizeItem(name).CompareTo(new CSizeItem(other))));
        }

        [Fact]
        public void OperationPoint_PresentsModelValuesOnlyWhenAllUnitsConvert()
        {
            CConnectionSize cs = new CConnectionSize { width = 500, height = 250, rectangular = true };
            COperationPoint op = new COperationPoint(processId.airSupply, 100f, 50f, cs);
            // Works on a clone so that the shared current units stay unchanged, which the check on
            // airQvUnitId below confirms.
            CUnits units = (CUnits)CUnits.current.Clone();
            units.airQvUnitId = unitId.uniCfm;
            units.airDpUnitId = unitId.uniInWg;
            units.airVeUnitId = unitId.uniFpm;
            float qv, dp, v;

            Assert.True(op.getPresentationValues(out qv, out dp, out v, units));
            // 100 l/s gives 211.888 cfm and 50 Pa gives 0.20073 in wg; the velocity comes from the
            // 500x250 mm duct, 0.1 m³/s over 0.125 m² = 0.8 m/s, which gives 157.48 fpm.
            Assert.Equal(new[] { 211.888f, 0.20073f, 157.4803f }, new[] { qv, dp, v }, new FloatComparer());
            Assert.Equal(unitId.uniLs, CUnits.current.airQvUnitId);

            units.airVeUnitId = unitId.uniNone;
            // The velocity unit cannot be converted, so the call gives false and all three values
            // stay in model units: 100, 50 and 0.8.
            Assert.False(op.getPresentationValues(out qv, out dp, out v, units));
            Assert.Equal(new[] { 100f, 50f, 0.8f }, new[] { qv, dp, v }, new FloatComparer());
            // The reverse: 2.4 m/s over the 0.125 m² section is 0.3 m³/s, that is 300 l/s.
            Assert.Equal(300f, COperationPoint.velocityToFlow(2.4f, cs), 3);
        }

        [Fact]
        public void ProcessInfo_KeepsOnePointPerProcessAndCopiesThem()
        {
            CProcessInfo info = CProcessInfo.empty;
            info.addOperationPoint(processId.airSupply, 10, 20, 0, null);
            // A second point for airSupply replaces the first, so the count stays at two with the
            // exhaust point.
            COperationPoint supply = info.addOperationPoint(processId.airSupply, 30, 40, 0.5f, null);
            info.addOperationPoint(processId.airExhaust, 5, 6, 0, null);

            Assert.Equal(2, info.operationPointCount);
            Assert.Same(supply, info[processId.airSupply]);
            // No point was added for the general process, so the indexer gives null.
            Assert.Null(info[processId.general]);

            CProcessInfo copy = CProcessInfo.empty;
            copy.copyFrom(info);
            // copyFrom makes new point objects that carry the same values, adjustment included.
            Assert.NotSame(supply, copy[processId.airSupply]);
            Assert.Equal(30f, copy[processId.airSupply].qv_ls);
            Assert.Equal(0.5f, copy[processId.airSupply].adjustment);
        }

        [Theory]
        [InlineData(1513, "de")]
        [InlineData(42, "en")]
        public void CommonUtils_LanguageCodeByNumber(int lng, string code)
        {
            Assert.Equal(code, CCommonUtils.getLanguageCode(lng));
        }

        class FloatComparer : IEqualityComparer<float>
        {
            /// <summary>
            /// Values within 1e-4 count as equal; GetHashCode always returns 0 so that no two such
            /// values can be told apart by their hash.
            /// </summary>
            public bool Equals(float a, float b) { return Math.Abs(a - b) < 1e-4; }
            public int GetHashCode(float f) { return 0; }
        }
    }
}
