using System;
using System.Collections.Generic;

namespace ClientServer    
{
    /// <summary>
    /// Класс необходим для передачи параметров процессу из операционной системы по событию.
    /// Внимание, в случае измения класса надо преобразовать в строку!!!
    /// </summary>
    public class ParamsTaskItem
    {
        /// <summary>
        /// Leaves TaskID 0 and TaskParams null until they are set.
        /// </summary>
        public ParamsTaskItem()
        { 
        }

        /// <summary>
        /// Stores the caller's dictionary reference, so later changes by the caller show through.
        /// </summary>
        public ParamsTaskItem(long in_taskid, Dictionary<String,String> in_taskparams)
        {
            TaskID = in_taskid;
            TaskParams = in_taskparams;
        }        
        public long TaskID { get; set; }
        /// <summary>
        /// Параметры передаются в словаре
        /// </summary>
        public Dictionary<String,String> TaskParams { get; set; }
    }
}
