// Stand-in for the Crystal Reports engine namespace: ClassPersDatosVariables names it in a using line only.
namespace CrystalDecisions.CrystalReports.Engine
{
}
