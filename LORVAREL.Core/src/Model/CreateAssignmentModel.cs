/*
 * Wraps an AssignmentCreationTemplate, passed to the constructor or set later through the
 * property.
 */
using LORVAREL.Core.Materials.Assignments;

namespace LORVAREL.Core.Model
{
	public class CreateAssignmentModel
	{
		public AssignmentCreationTemplate Template
		{
			get;
			set;
		}
		public CreateAssignmentModel()
		{

		}

		public CreateAssignmentModel(AssignmentCreationTemplate assignmentCreationTemplate)
		{
			Template = assignmentCreationTemplate;
		}
	}
}
