// The planning sheet (html/ProjectPlanningsheet.aspx.cs) names this namespace of the project in a
// using directive; no file holds it, and the sheet uses nothing from it (its errors go to the global ErrorLog),
// so it is declared here with nothing in it.
namespace ProjectExceptionHandling
{
}
