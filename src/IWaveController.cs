/*
 * Contract for wave members: install with a level and slot, run, retreat, and report finishing.
 */
using System;

public interface IWaveController
{
    Action<IWaveController> OnFinished { get; set; }

    void Install(int level, int index);

    void Run();

    void Retreat();
}
