/*
 * Cash dispenser contract: dispense actions with results through an out array, test one cassette
 * by index, state-change event.
 */
using System;

namespace devices
{
  public interface IDispenser
  {
    string Model {get;}
    int CassetCount {get;}

    bool Dispense(pelranix.DispenseAction[] act, out pelranix.DispenseResult[] result);
    bool TestDispense(int index);

    EventHandler OnDispenserStateChange {get; set;}
  }
}
