/*
 * GL expense line holding an account, two comments, an amount and a GST code, all kept as strings.
 */
namespace ValsaRo.Library.Models
{
    public class GLExpenseLine
    {
        public string Account { get; set; }
        public string Comment1 { get; set; }
        public string Comment2 { get; set; }
        public string ExpenseAmount { get; set; }
        public string GstCode { get; set; }
    }
}
