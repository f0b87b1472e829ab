// Stand-in for the material mapping library: a material's neutral name and an application's material of a neutral name; here a material keeps its own name.
namespace ASGTCMappingLib
{
    public enum GTCObjectCategories { kObjMaterial }
    public enum GTCMaterialTypes { kMaterialStructural }

    public interface IGrMaterialMapping
    {
        void GetGTCMaterial(GTCObjectCategories category, string appMaterial, ref string gtcMaterial);
        void GetAppMaterial(GTCMaterialTypes type, string gtcMaterial, ref string appMaterial);
    }

    public class GrMaterialMappingClass : IGrMaterialMapping
    {
        public void GetGTCMaterial(GTCObjectCategories category, string appMaterial, ref string gtcMaterial) { gtcMaterial = appMaterial; }
        public void GetAppMaterial(GTCMaterialTypes type, string gtcMaterial, ref string appMaterial) { appMaterial = gtcMaterial; }
    }
}
