/*
 * Runs queued actions one at a time on the main thread. Each item's invoke goes through RunOnMain,
 * and the next item starts only when the running item calls its own OnComplete; until then, new
 * items wait in the list. Disable holds the queue and Enable resumes it. Reset clears the queue
 * and bumps generation, so completions from older items are ignored.
 */
using System;
using System.Collections.Generic;

namespace Game.IslandGame
{
    public class ProtocolExecuter
    {
        private static bool isEnable = true;
        private static bool isExecuting = false;
        private static int generation = 0;

        //协议队列
        private static List<ProtocolItem> protocolItems = new List<ProtocolItem>();

        public static void Disable()
        {
            isEnable = false;
        }

        public static void Enable()
        {
            isEnable = true;
            if(isExecuting)
            {
                return;
            }
            isExecuting = true;
            ProtocolExecuter.OnComplete();
        }

        public static void AddProtocol(ProtocolItem item)
        {
            if (isEnable)
            {
               
                if (isExecuting)
                {
                    protocolItems.Add(item);
                }
                else
                {
                    isExecuting = true;
                    ExecuteItem(item);
                }
            }
            else
            {
                // While disabled, items are only queued; Enable drains them later.
                protocolItems.Add(item);
            }
        }

        public static void Reset()
        {
            isEnable = true;
            isExecuting = false;
            generation++;
            protocolItems.Clear();
        }

        private static void ExecuteItem(ProtocolItem item)
        {
            item.generation = generation;
            Framework.Core.FrameworkEngine.Instance.RunOnMain(item.invoke);
        }

        private static void OnComplete()
        {
            if (!isEnable)
            {
                // A completion while disabled ends the run, and Enable restarts it.
                isExecuting = false;
                return;
            }

            if(protocolItems.Count == 0)
            {
                //当前队列为空 跳出循环
                isExecuting = false;
                return;
            }
            var item = protocolItems[0];
            protocolItems.Remove(item);
            ExecuteItem(item);
        }

        public class ProtocolItem
        {
            public Action invoke;
            internal int generation;
            public void OnComplete()
            {
                // An item finishing after Reset belongs to an older generation and must not start
                // the new queue's items.
                if (generation != ProtocolExecuter.generation)
                {
                    return;
                }
                //执行队列中的下一个协议
                ProtocolExecuter.OnComplete();
            }
        }
        
    }
}
