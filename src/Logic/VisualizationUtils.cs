/*
 * Instantiates a VFX prefab, sets its scale and schedules its destruction after p_time seconds,
 * five by default.
 */
using UnityEngine;

namespace ElleLia.VF.Visualization.Logic
{
    public static class VisualizationUtils
    {
        public static GameObject SpawnVfx(GameObject p_vfx, Vector3 p_spawnPoint, Vector3 p_scale, float p_time = 5f)
        {
            GameObject vfx = GameObject.Instantiate(p_vfx, p_spawnPoint, Quaternion.identity);
            vfx.transform.localScale = p_scale;
            GameObject.Destroy(vfx, p_time);
            return vfx;
        }

        public static GameObject SpawnVfx(GameObject p_vfx, Vector3 p_spawnPoint, Vector3 p_yDirection, Vector3 p_scale, float p_time = 5f)
        {
            // Keeps the forward axis on world forward and tilts the up axis toward p_yDirection;
            // passing Vector3.right gives a quarter turn about the z axis.
            Quaternion rotation = Quaternion.LookRotation(Vector3.forward, p_yDirection);
            GameObject vfx = GameObject.Instantiate(p_vfx, p_spawnPoint, rotation);
            vfx.transform.localScale = p_scale;
            GameObject.Destroy(vfx, p_time);
            return vfx;
        }
    }
}
