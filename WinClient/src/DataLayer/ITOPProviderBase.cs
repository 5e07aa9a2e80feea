/*
 * Declares a collection of long provider ids that can be added, removed, cleared or read, with a
 * change event.
 */
using System;
using System.Collections.Generic;

namespace WinClient.DataLayer
{
    public interface ITOPProviderBase
    {
        void Add(long vis_id);

        void AddRange(long[] vis);

        List<long> GetTopProviders();

        void Remove(long vis_id);

        void RemoveAll();

        event EventHandler onChangeBase;
    }
}
