// Stand-in for UnityEngine.MaterialPropertyBlock: per-renderer shader values kept beside a shared material.
using System.Collections.Generic;

namespace UnityEngine
{
    public class MaterialPropertyBlock
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public void SetColor(string name, Color value) => properties[name] = value;
    }
}
