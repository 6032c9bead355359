/*
 * Selects which audit pair to fill; New and Update alias Save and Modify.
 */
namespace SharedKernel.Global
{
    public enum FillOptions { Save, Modify, New = Save, Update = Modify }
}
