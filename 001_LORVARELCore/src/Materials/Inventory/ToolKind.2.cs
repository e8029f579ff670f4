namespace LORVAREL.Core.Materials.Inventory
{
}
