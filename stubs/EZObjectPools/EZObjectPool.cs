// Stand-in for the EZObjectPools plug-in: hands out the first inactive object of ObjectList,
// placed and activated; false when none is free.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace EZObjectPools
{
    public class EZObjectPool : MonoBehaviour
    {
        public List<GameObject> ObjectList = new List<GameObject>();

        public bool TryGetNextObject(Vector3 pos, Quaternion rot, out GameObject obj)
        {
            obj = ObjectList.FirstOrDefault(o => !o.activeSelf);
            if (obj == null) return false;
            obj.transform.position = pos;
            obj.SetActive(true);
            return true;
        }

        public bool TryGetNextObjectByLocalPos(Vector3 localPos, Quaternion rot, out GameObject obj, Transform parent)
        {
            obj = ObjectList.FirstOrDefault(o => !o.activeSelf);
            if (obj == null) return false;
            obj.transform.parent = parent;
            obj.transform.localPosition = localPos;
            obj.SetActive(true);
            return true;
        }
    }
}
