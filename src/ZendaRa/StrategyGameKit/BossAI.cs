using UnityEngine;

namespace ZendaRa.StrategyGameKit
{
    /// <summary>
    /// Adds only empty Start and Update message handlers to AI.
    /// </summary>
    public class BossAI : AI
    {
        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
