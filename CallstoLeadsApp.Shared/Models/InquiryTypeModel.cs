/*
 * Plain record for an inquiry type whose name and description default to empty strings.
 */
namespace CallstoLeadsApp.Shared.Models
{
    public class InquiryTypeModel
    {
        public int Id { get; set; }
        public string Name { get; set; } = string.Empty;
        public string Description { get; set; } = string.Empty;

        public InquiryTypeModel() { }

        /// <summary>
        /// Leaves Id at 0, and a null argument replaces the empty-string default.
        /// </summary>
        public InquiryTypeModel(string name, string description)
        {
            Name = name;
            Description = description;
        }
    }
}
