// Stand-in for Apex Utility AI: the component running a bot's AIs on its context, and the context provider interface.
using System;
using UnityEngine;

namespace Apex.AI.Components
{
    public interface IContextProvider
    {
        IAIContext GetContext(Guid aiId);
    }

    [Serializable]
    public class UtilityAIConfig
    {
        public string aiId;          // the AI's Guid (AINameMap)
        public float interval = 0.2f; // seconds between runs
    }

    // While enabled, each Update runs every due AI in configured order on the context the IContextProvider on this GameObject gives.
    public class UtilityAIComponent : MonoBehaviour
    {
        public UtilityAIConfig[] aiConfigs = new UtilityAIConfig[0];

        private UtilityAI[] _ais;
        private float[] _due;

        // The configured AIs in order; null where the registry has no AI of that id (logged).
        private UtilityAI[] ais
        {
            get
            {
                if (_ais == null)
                {
                    _ais = new UtilityAI[aiConfigs.Length];
                    _due = new float[aiConfigs.Length];
                    for (int i = 0; i < _ais.Length; i++)
                        if ((_ais[i] = AIManager.GetAI(new Guid(aiConfigs[i].aiId))) == null)
                            Debug.LogError("UtilityAIComponent: no AI with id " + aiConfigs[i].aiId);
                }
                return _ais;
            }
        }

        private void Update()
        {
            var provider = GetComponent<IContextProvider>();
            if (provider == null) return;
            UtilityAI[] list = ais;
            for (int i = 0; i < list.Length; i++)
            {
                if (list[i] == null || Time.time < _due[i]) continue;
                _due[i] = Time.time + aiConfigs[i].interval;
                list[i].Execute(provider.GetContext(list[i].id));
            }
        }
    }
}
