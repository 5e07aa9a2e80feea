using System;
using System.IO;
using Tests.Pelranix;
using Xunit;

namespace Tests.Integrator
{
    [Collection("WorkDir")]
    public class ServiceFunctionsTests
    {
        // Журнал одного дня для отправки на сервер: строки "[время]текст" из файла Logs\гггг-мм-дд
        // этого дня, время которых внутри промежутка (границы включаются).
        [Fact]
        public void LogsOfOneDayAreCutToTheTimeRange()
        {
            string dir = WorkDir.Fresh();
            Directory.CreateDirectory(Path.Combine(dir, "Logs"));
            File.WriteAllLines(Path.Combine(dir, "Logs", "2026-03-01.txt"),
                new[] { "[09:59:59]до", "[10:00:00]начало", "[11:30:00]середина", "без времени", "[12:00:00]конец", "[12:00:01]после" });
            File.WriteAllLines(Path.Combine(dir, "Logs", "2026-03-02.txt"), new[] { "[11:00:00]другой день" });

            DateTime day = new DateTime(2026, 3, 1);
            string logs = global::Integrator.ServiceFunctions.GetLogs(day, day.AddHours(10), day.AddHours(12));

            Assert.Equal("[10:00:00]начало<br />[11:30:00]середина<br />[12:00:00]конец<br />", logs);
            Assert.Equal(string.Empty, global::Integrator.ServiceFunctions.GetLogs(new DateTime(2026, 3, 3), day, day.AddDays(3)));
        }
    }
}
