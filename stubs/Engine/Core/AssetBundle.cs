// Stand-in for the Unity engine (UnityEngine.AssetBundle, AssetBundleCreateRequest): plain headless version for this
// project. Any bytes load as a bundle; LoadAsset(name) gives the prefab template for that name (as Resources.Load
// does) or else a new stored (not live) GameObject of that name.
namespace UnityEngine
{
    public class AssetBundle : Object
    {
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary)
        {
            var request = new AssetBundleCreateRequest { bundle = new AssetBundle() };
            request.Finish();
            return request;
        }

        public Object LoadAsset(string name)
        {
            string baseName = System.IO.Path.GetFileNameWithoutExtension(name);
            GameObject template = Resources.FindComponentType(baseName) != null || Resources.registeredPrefabs.ContainsKey(baseName)
                ? Resources.Template(baseName)
                : null;
            return template ?? new GameObject(baseName) { stored = true };
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
        }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundle bundle;

        public AssetBundle assetBundle => bundle;
    }
}
