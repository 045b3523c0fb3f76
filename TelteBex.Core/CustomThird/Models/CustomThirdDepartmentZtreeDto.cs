/*
 * Department node from the organisation tree endpoint, with parent code and order.
 */
namespace TelteBex.Core.CustomThird.Models
{
    public class CustomThirdDepartmentZtreeDto
    {
        public string dept_code { get; set; }

        public string parent_dept_code { get; set; }

        public string dept_name { get; set; }

        public int order_by { get; set; }

    }
}
