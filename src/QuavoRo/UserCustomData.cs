/*
 * Roaster values a caller can attach to a report through Details, which stores the object as given
 * and may hold null. The constructor sets nothing, so strings start null and flags start false.
 */
using System;

namespace QuavoRo
{
    public class UserCustomData
    {

        public string RoasterID { get; set; }
        public string ScreenRev { get; set; }
        public string ScreenPartNo { get; set; }
        public string CFLibRevision { get; set; }
        public string HMILibRevision { get; set; }
        public string PLCRev { get; set; }
        public string PLCPartNo { get; set; }
        public Boolean OPCLicense { get; set; }
        public Boolean Deg_C { get; set; }
        public Boolean Mass_Kg{  get; set; }
        public string Max_Mass_Lbs { get; set; }
        public string CurrentUser { get; set; }
        public UserCustomData()
        {
        }
    }
}
