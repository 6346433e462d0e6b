using System.Collections.Generic;
using UnityEngine;

namespace Consts
{
    /// <summary>
    /// A recorded run: the car's pose per sample. gameClearFrame and gameOverFrame are -1 until the
    /// run ends that way. When sent, length is the number of samples dropped before the list.
    /// </summary>
    [System.Serializable]
    public class RecordCar
    {
        public int carIndex = 0;
        public int length = 0;
        public int gameClearFrame = -1;
        public int gameOverFrame = -1;
        public List<Vector3> listPosition = new List<Vector3>();
        public List<Vector3> listEulerAngles = new List<Vector3>();

        /// <summary>
        /// Sets the start pose as frame 0; the rest of a recorded run stays.
        /// </summary>
        public void SetData(Vector3 position, Vector3 euler)
        {
            SetData(new List<Vector3>() { position }, new List<Vector3>() { euler }, 0);
        }

        /// <summary>
        /// Puts a received window in place: its first sample is sample number length. Earlier
        /// samples stay; a gap before the window is filled with the window's first sample.
        /// </summary>
        public void SetData(List<Vector3> positions, List<Vector3> eulers, int length)
        {
            for (int i = 0; i < positions.Count; i++)
            {
                int index = length + i;
                while (listPosition.Count <= index)
                {
                    listPosition.Add(positions[i]);
                }
                listPosition[index] = positions[i];
            }
            for (int i = 0; i < eulers.Count; i++)
            {
                int index = length + i;
                while (listEulerAngles.Count <= index)
                {
                    listEulerAngles.Add(eulers[i]);
                }
                listEulerAngles[index] = eulers[i];
            }
        }
    }
}
