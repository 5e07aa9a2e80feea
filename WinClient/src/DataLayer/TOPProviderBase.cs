/*
 * Keeps a list of provider ids in db\TOP.dat using BinaryFormatter, with a binder that accepts
 * only long-based types. On construction it loads the file, and on a credit-pay terminal with an
 * empty list it seeds fixed ids and saves them. Every change rewrites the file and raises
 * onChangeBase. Save and load errors are logged and not rethrown.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using pelranix;
using System;

namespace WinClient.DataLayer
{
    public class TOPProviderBase : ITOPProviderBase
    {
        private readonly string _path = Environment.CurrentDirectory + @"\db\TOP.dat";
        private List<long> _top = new List<long>();
        public event EventHandler onChangeBase;

         public TOPProviderBase()
         {
            Deserialize();

            // Seeding runs only when the list is empty after loading, so a missing or empty file
            // on such a terminal gets the fixed ids. The null check covers a file that
            // deserializes to null.
            if( TerminalData.Data.IsCreditPayTerminal && _top != null && _top.Count == 0 )
            {
                _top.AddRange( new long[] { 4170, 4447, 4484, 4600, 4173, 4623, 4178 } );
                Serialize();
            }

            if (onChangeBase != null)
                onChangeBase(this, new EventArgs());
         }

        /// <summary>
        /// A duplicate id is a no-op, with no save and no event.
        /// </summary>
        public  void Add(long vis_id)
        {
            if(!_top.Contains(vis_id))
            {
                _top.Add(vis_id);
                Serialize();
                if (onChangeBase != null)
                    onChangeBase(this, new EventArgs());
            }
        }
        public  List<long> GetTopProviders()
        {
            // This returns the live list. RemoveAll replaces it with a new instance, so a
            // reference taken earlier keeps the old contents.
            return _top;
        }
        public  void Remove(long vis_id)
        {
            if (_top.Contains(vis_id))
            {
                _top.Remove(vis_id);
                Serialize();
                if (onChangeBase != null)
                    onChangeBase(this, new EventArgs());
            }
        }
        /// <summary>
        /// Each id is checked against the growing list, so [7, 7] adds 7 only once. The file is
        /// saved and the event raised even when nothing was added.
        /// </summary>
        public void AddRange(long[] vis)
        {
            foreach (long vis_id in vis)
            {
                if (!_top.Contains(vis_id))
                {
                    _top.Add(vis_id);
                }
            }
            
            Serialize();
            if (onChangeBase != null)
                onChangeBase(this, new EventArgs());
        }
        public void RemoveAll()
        {
            // This assigns a new list instead of clearing the old one, so lists already handed out
            // are left unchanged.
            _top = new List<long>();
            Serialize();
            if (onChangeBase != null)
                onChangeBase(this, new EventArgs());
        }

        private void Serialize()
        {
            FileStream s = null;
            try
            {
                var binaryFmt = new BinaryFormatter();
                s = new FileStream(_path, FileMode.Create, FileAccess.Write);
                binaryFmt.Serialize(s, _top);
            }
            catch (Exception exc)
            {
                // The error is only logged, so callers carry on with the in-memory list even
                // though the file was not updated.
                Logs.AddToExceptionLog("TOPProviderBase.Serialize()", exc);
            }
            finally
            {
                if (s != null) s.Close();
            }
        }

        private void Deserialize()
        {
            if (!File.Exists(_path))
                return;

            FileStream s = null;
            try
            {
                var binaryFmt = new BinaryFormatter();
                binaryFmt.Binder = new TopListBinder();
                s = new FileStream(_path, FileMode.Open, FileAccess.Read);
                // If loading fails, _top keeps its initial empty list, which allows the
                // constructor's seeding to run.
                _top = (List<long>)binaryFmt.Deserialize(s);
            }
            catch (Exception exc)
            {
                Logs.AddToExceptionLog("PaymentBase.Deserialize()", exc);
            }
            finally
            {
                if (s != null) s.Close();
            }
        }

        private sealed class TopListBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                // Only List<long>, long and long[] are accepted. Any other type named in the file
                // aborts the load.
                if (type == typeof(List<long>) || type == typeof(long) || type == typeof(long[]))
                    return type;
                throw new SerializationException("Unexpected type: " + typeName);
            }
        }
    }
}
