// Filters of the daily meal searches; null does not filter.
using System;

namespace Brisalin.LANLEVO.PRD.WCF.DataModels.HRModule
{
    /// <summary>
    /// The personal filters repeat those of SearchAttendanceEntity. After them come the meal date
    /// range and the meal flags.
    /// </summary>
    public class SearchDailyMealEntity
    {
        public int? StaffID { get; set; }
        public string IDCardNo { get; set; }
        public DateTime? StartBirthday { get; set; }
        public DateTime? EndBirthday { get; set; }
        public string Gender { get; set; }
        public int? MaritalStatus { get; set; }
        public string HomeTown { get; set; }
        public string PolicitalStatus { get; set; }
        public int? National { get; set; }
        public int? Educational { get; set; }
        public string Graduated { get; set; }
        public string SpecialField { get; set; }
        public string Telephone { get; set; }
        /// <summary>
        /// StartMealDate and EndMealDate bound a range, and either may be null alone. MealDate
        /// below is a separate, single date.
        /// </summary>
        public DateTime? StartMealDate { get; set; }
        public DateTime? EndMealDate { get; set; }
        /// <summary>
        /// The three order flags are separate from the three meal flags below them. All six are
        /// strings, and a null one does not filter.
        /// </summary>
        public string OrderBreakfast { get; set; }
        public string OrderLunch { get; set; }
        public string OrderDinner { get; set; }
        public string MealBreakfast { get; set; }
        public string MealLunch { get; set; }
        public string MealDinner { get; set; }
        /// <summary>
        /// OrganizationID and Jobs are int? codes, unlike the string flags above.
        /// </summary>
        public int? OrganizationID { get; set; }
        public int? Jobs { get; set; }
        public DateTime? MealDate { get; set; }
    }
}
