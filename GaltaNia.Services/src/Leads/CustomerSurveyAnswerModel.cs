/*
 * One survey question and answer, with the question also given in Urdu.
 */
namespace GaltaNia.Leads
{
    public class CustomerSurveyAnswerModel
    {
        public string Question { get; set; }
        public string Answer { get; set; }
        public string QuestionUrdu { get; set; }
    }
}
