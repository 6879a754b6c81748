namespace PELTELOR.ElreVia.VisualManagerEditor.VisualUserManagement
{
}
