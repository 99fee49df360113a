/*
 * Chooses the item class for a part class: fans get the AHU-based fan item, and every other part
 * class the general item. A null process info selects the constructor without one, so no caller
 * process data is copied in.
 */
using QProductBrowse.Interfaces;
using MagiQpdSrv;
using QProductBrowse.Common;


namespace QProductProperties
{
    class CProductPropertiesItemFactory
    {
        public
        static CProductPropertiesItem
        createItem(partClassId pcId, string familyId, string sizeId, CConnectionSize conSize, CProcessInfo prInfo)
        {
            if(pcId == partClassId.FAN)
            {
                if(prInfo == null)
                    return new CProductPropertiesFanItem(pcId, familyId, sizeId, conSize);
                else
                    return new CProductPropertiesFanItem(pcId, familyId, sizeId, conSize, prInfo);
            }
            else
            {
                if(prInfo == null)
                    return new CProductPropertiesItem(pcId, familyId, sizeId, conSize);
                else
                    return new CProductPropertiesItem(pcId, familyId, sizeId, conSize, prInfo);
            }
        }
    }
}
