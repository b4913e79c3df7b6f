/*
 * Declares an AI subclass that adds no members of its own.
 */
using UnityEngine;

namespace ZendaRa.StrategyGameKit
{
    public class NormalAI : AI
    {

    }   
}
