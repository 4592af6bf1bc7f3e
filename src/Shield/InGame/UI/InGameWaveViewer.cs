using UnityEngine;

namespace Shield.InGame.UI
{
    /// <summary>
    /// The "wave n / m" banner that slides across the screen when a wave starts; isMoving holds
    /// while it is shown.
    /// </summary>
    public class InGameWaveViewer : MonoBehaviour
    {
        public UILabel waveLabel;
        public float showTime = 1.5f;

        public bool isMoving { get; private set; }

        public void SetWaveString(int currentWave, int maxWave)
        {
            if (waveLabel != null)
            {
                waveLabel.text = currentWave + " / " + maxWave;
            }
            gameObject.SetActive(true);
            isMoving = true;
            CancelInvoke("EndMove");
            Invoke("EndMove", showTime);
        }

        void EndMove()
        {
            isMoving = false;
            gameObject.SetActive(false);
        }
    }
}
