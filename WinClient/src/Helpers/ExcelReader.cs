/*
 * Reads the first worksheet of an Excel workbook through COM interop and turns its used rows into
 * ImportPayment lists, with one method per sheet layout. Each method starts an Excel instance,
 * opens the file read-only and walks UsedRange row by row. It reads cell values through ToString
 * and Converter.Convert, and may ask the Commission from CommissionFactory for the other amount.
 * In a finally block it closes the workbook, quits Excel and hands worksheet, workbook and
 * application to releaseObject. The bank and salary readers split large amounts into several
 * fixed-size entries.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using System.Runtime.InteropServices;
using Excel = Microsoft.Office.Interop.Excel;
using System.Windows;
using WinClient.Core;
using ServerDAL;

namespace WinClient.Helpers
{
    public static class ExcelReader
    {
        /// <summary>
        /// Builds one ImportPayment per data row. The account comes from column 5 and both amounts
        /// are taken as given from columns 6 and 7. There is no commission lookup or splitting, and
        /// ServiceID is left unset.
        /// </summary>
        public static List<ImportPayment> Read(string fileName)
        {
            var payments = new List<ImportPayment>();
            int i = 0;

            // Create Excel object
            Excel.Application ExcelObj = new Excel.ApplicationClass();
            // The third argument opens the file read-only and the second leaves external links
            // un-updated. An Open failure happens before the try, so the finally cleanup does not
            // run for it.
            Excel.Workbook theWorkbook = ExcelObj.Workbooks.Open(fileName, 0, true, 5, "", "", true, Excel.XlPlatform.xlWindows, "\t", false, 
                                                                 false, 0, true, 1, 0);
            // Worksheets is 1-based, so index 1 is the first sheet in tab order.
            Excel.Worksheet worksheet = (Excel.Worksheet)theWorkbook.Worksheets[1];
            // Cells[i, c] is relative to the top-left of UsedRange, so rows and columns line up
            // with the sheet only when the used area starts at A1.
            Excel.Range range = worksheet.UsedRange;

            // Row 1 is a header. A blank cell in a used row makes ToString throw on null, and the
            // exception escapes after Excel is closed and released.
            try
            {
            for (i = 2; i <= range.Rows.Count; i++)
            {

                // A numeric cell arrives as a double, so Converter.Convert receives its
                // current-culture string form.
                ImportPayment importPayment = new ImportPayment()
                                                  {
                                                      AccountNumber = ((range.Cells[i, 5] as Excel.Range).get_Value(Missing.Value)).ToString(),
                                                      AmountFrom = Converter.Convert(((range.Cells[i, 6] as Excel.Range).get_Value(Missing.Value)).ToString()),
                                                      AmountTo = Converter.Convert(((range.Cells[i, 7] as Excel.Range).get_Value(Missing.Value)).ToString())
                                                  };

                payments.Add(importPayment);
            }
            }
            finally
            {
                // The order matters: workbook and application are shut down first, then the COM
                // references are released, innermost object first.
                theWorkbook.Close(true, null, null);
                ExcelObj.Quit();

                releaseObject(worksheet);
                releaseObject(theWorkbook);
                releaseObject(ExcelObj);
            }

            return payments;
        }


        /// <summary>
        /// Each data row holds eight columns: BIK, account, number, amount, surname, first name,
        /// second name and phone. The identifying columns are packed into one key=value account
        /// string, and the amount is split into entries of at most 15000. Service "650" is used for
        /// every commission lookup.
        /// </summary>
        public static List<ImportPayment> ReadAllBank(string fileName)
        {
            var payments = new List<ImportPayment>();
            int i = 0;

            // Create Excel object
            Excel.Application ExcelObj = new Excel.ApplicationClass();
            Excel.Workbook theWorkbook = ExcelObj.Workbooks.Open(fileName, 0, true, 5, "", "", true, Excel.XlPlatform.xlWindows, "\t", false, 
                                                                 false, 0, true, 1, 0);
            Excel.Worksheet worksheet = (Excel.Worksheet)theWorkbook.Worksheets[1];
            Excel.Range range = worksheet.UsedRange;

            try
            {
            // The bound is Rows.Count - 1, so the last used row is never read. With 10 used rows,
            // only rows 2 to 9 are imported.
            for (i = 2; i <= range.Rows.Count - 1; i++)
            {
                // This method has no per-row catch, so a blank cell in any of the eight columns
                // fails the whole read.
                string bik = ((range.Cells[i, 1] as Excel.Range).get_Value(Missing.Value)).ToString();
                string account = ((range.Cells[i, 2] as Excel.Range).get_Value(Missing.Value)).ToString();
                string number = ((range.Cells[i, 3] as Excel.Range).get_Value(Missing.Value)).ToString();
                decimal amount = Converter.Convert(((range.Cells[i, 4] as Excel.Range).get_Value(Missing.Value)).ToString());
                string surname = ((range.Cells[i, 5] as Excel.Range).get_Value(Missing.Value)).ToString();
                string firstname = ((range.Cells[i, 6] as Excel.Range).get_Value(Missing.Value)).ToString();
                string secondname = ((range.Cells[i, 7] as Excel.Range).get_Value(Missing.Value)).ToString();
                string phone = ((range.Cells[i, 8] as Excel.Range).get_Value(Missing.Value)).ToString();

                // Cell text is inserted as-is, so a ';' or '=' inside a value becomes part of the
                // key=value string.
                string account2 = string.Format("BIK={0};account={1};number={2};surname={3};firstname={4};secondname={5};phonenumber={6};",
                                               bik, account, number, surname, firstname, secondname, phone);


                // Emits full 15000 parts while more than 15000 remains. For example, 32000 gives
                // 15000, 15000 and then a remainder of 2000, while exactly 15000 skips the loop
                // and becomes a single entry.
                while (amount > 15000)
                {
                    decimal amount_to;
                    try
                    {
                        Comissions.Commission comm = WinClient.Core.CommissionFactory.GetInstance();
                        // The commission is recomputed for every part with the current time. If
                        // the factory or the call fails, AmountTo falls back to 15000, meaning no
                        // commission.
                        amount_to = comm.Get_Amount_To(15000, "650", DateTime.Now, 0);  
                    }
                    catch
                    {
                        amount_to = 15000;
                    }

                    // Every part of one row carries the same account string, and ServiceID is not
                    // set.
                    ImportPayment importPayment = new ImportPayment()
                    {
                        AccountNumber = account2,
                        AmountFrom = 15000,
                        AmountTo = amount_to
                    };

                    payments.Add(importPayment);
                    amount -= 15000;
                }
                {
                    // This bare block runs once per row after the loop, whatever is left. A zero
                    // or negative amount still produces one entry.
                    decimal amount_to;
                    try
                    {
                        Comissions.Commission comm = WinClient.Core.CommissionFactory.GetInstance();
                        amount_to = comm.Get_Amount_To(amount, "650", DateTime.Now, 0);
                    }
                    catch
                    {
                        amount_to = amount;
                    }

                    ImportPayment importPayment = new ImportPayment()
                    {
                        AccountNumber = account2,
                        AmountFrom = amount,
                        AmountTo = amount_to
                    };

                    payments.Add(importPayment);
                }

            }
            }
            finally
            {
                theWorkbook.Close(true, null, null);
                ExcelObj.Quit();

                releaseObject(worksheet);
                releaseObject(theWorkbook);
                releaseObject(ExcelObj);
            }

            return payments;
        }

        /// <summary>
        /// Each row is account in column 1 and amount in column 2. NumberRecognizer chooses the
        /// service for the account, and one entry per row is produced without splitting.
        /// </summary>
        public static List<ImportPayment> ReadAllMobile(string fileName)
        {
            var payments = new List<ImportPayment>();
            int i = 0;

            // Create Excel object
            Excel.Application ExcelObj = new Excel.ApplicationClass();
            Excel.Workbook theWorkbook = ExcelObj.Workbooks.Open(fileName, 0, true, 5, "", "", true, Excel.XlPlatform.xlWindows, "\t", false, 
                                                                 false, 0, true, 1, 0);
            Excel.Worksheet worksheet = (Excel.Worksheet)theWorkbook.Worksheets[1];
            Excel.Range range = worksheet.UsedRange;

            NumberRecognizer NR = new NumberRecognizer();

            try
            {
            for (i = 2; i <= range.Rows.Count; i++)
            {
                string account = ((range.Cells[i, 1] as Excel.Range).get_Value(Missing.Value)).ToString();
                decimal amount = Converter.Convert(((range.Cells[i, 2] as Excel.Range).get_Value(Missing.Value)).ToString());
                
                string serviceId;
                // When RecognizeNumber returns false, service "2" is used instead.
                if (!NR.RecognizeNumber(account, out serviceId))
                {
                    serviceId = "2";
                }

                decimal amount_to;
                try
                {
                    Comissions.Commission comm = WinClient.Core.CommissionFactory.GetInstance();
                    // The factory is fetched on every row. Any failure, in the factory or in the
                    // lookup, sets AmountTo equal to AmountFrom.
                    amount_to = comm.Get_Amount_To(amount, serviceId, DateTime.Now, 0);
                }
                catch
                {
                    amount_to = amount;
                }

                ImportPayment importPayment = new ImportPayment()
                {
                    AccountNumber = account,
                    AmountFrom = amount,
                    AmountTo = amount_to
                };

                payments.Add(importPayment);
            }
            }
            finally
            {
                theWorkbook.Close(true, null, null);
                ExcelObj.Quit();

                releaseObject(worksheet);
                releaseObject(theWorkbook);
                releaseObject(ExcelObj);
            }

            return payments;
        }

        /// <summary>
        /// Each row is number, account and amount in columns 1 to 3. The service is picked from the
        /// account's length and first digit, and the amount is split into entries of at most 10000.
        /// Here the sheet amount is the amount to deliver and AmountFrom is derived from it, the
        /// reverse of the other readers.
        /// </summary>
        public static List<ImportPayment> ReadAllSalary(string fileName)
        {
            var payments = new List<ImportPayment>();
            int i = 0;

            // Create Excel object
            Excel.Application ExcelObj = new Excel.ApplicationClass();
            Excel.Workbook theWorkbook = ExcelObj.Workbooks.Open(fileName, 0, true, 5, "", "", true, Excel.XlPlatform.xlWindows, "\t", false, false, 0, true, 1, 0);
            Excel.Worksheet worksheet = (Excel.Worksheet)theWorkbook.Worksheets[1];
            Excel.Range range = worksheet.UsedRange;

            NumberRecognizer NR = new NumberRecognizer();

            // Fetched once before the try, so a factory failure throws before the finally cleanup.
            // Every row shares this instance and the single timestamp below.
            Comissions.Commission comm = WinClient.Core.CommissionFactory.GetInstance();
            DateTime dt = DateTime.Now;
            
            try
            {
            for (i = 2; i <= range.Rows.Count; i++)
            {
                try
                {
                    string number = ((range.Cells[i, 1] as Excel.Range).get_Value(Missing.Value)).ToString();
                    string account = ((range.Cells[i, 2] as Excel.Range).get_Value(Missing.Value)).ToString();
                    decimal amount = Converter.Convert(((range.Cells[i, 3] as Excel.Range).get_Value(Missing.Value)).ToString());

                    string serviceID = string.Empty;

                    // The length test runs first, so an account of 10 characters or fewer gets
                    // "6088" whatever its first digit, and the account is kept unwrapped.
                    if (account.Length <= 10)
                        serviceID = "6088";

                    // Each later test also checks that serviceID is still empty, so only the first
                    // matching rule applies. For example, an account longer than 10 characters
                    // starting with "4" gets "525", and one starting with "7" falls through to
                    // "6097".
                    if (string.IsNullOrEmpty(serviceID) && account.StartsWith("2"))
                    {
                        // Column 1 goes into phonenumber and the original account into number.
                        account = string.Format("phonenumber={0};number={1};", number, account);
                        serviceID = "525a";
                    }
                    if (string.IsNullOrEmpty(serviceID) && account.StartsWith("4"))
                    {
                        account = string.Format("phonenumber={0};number={1};", number, account);
                        serviceID = "525";
                    }
                    if(string.IsNullOrEmpty(serviceID) && account.StartsWith("5"))
                    {
                        account = string.Format("phonenumber={0};number={1};", number, account);
                        serviceID = "5025";
                    }
                    if (string.IsNullOrEmpty(serviceID))
                    {
                        account = string.Format("phonenumber={0};number={1};", number, account);
                        serviceID = "6097";
                    }

                    // For example, 25000 yields 10000, 10000 and 5000, while 20000 yields exactly
                    // two entries because the remainder step requires a positive amount.
                    decimal maxSum = 10000;
                    while (amount > maxSum)
                    {
                        decimal amount_from;
                        try
                        {
                            // Get_Amount_From derives the amount to charge from the part that must
                            // arrive.
                            amount_from = comm.Get_Amount_From(maxSum, serviceID, dt);
                        }
                        catch
                        {
                            // On failure the fallback uses the 10000 part.
                            amount_from = maxSum;
                        }
                            
                        // AmountTo is the fixed part and AmountFrom is the derived amount, with
                        // ServiceID carried on each entry.
                        ImportPayment importPayment = new ImportPayment()
                        {
                            AccountNumber = account,
                            AmountFrom = amount_from,
                            AmountTo = maxSum,
                            ServiceID = serviceID
                        };

                        payments.Add(importPayment);

                        amount -= maxSum;
                    }

                    // Unlike the bank reader, a remainder of zero adds no entry.
                    if (amount > 0)
                    {
                        decimal amount_from;
                        try
                        {
                            amount_from = comm.Get_Amount_From(amount, serviceID, dt);
                        }
                        catch
                        {
                            amount_from = amount;
                        }
                        
                        ImportPayment importPayment = new ImportPayment()
                        {
                            AccountNumber = account,
                            AmountFrom = amount_from,
                            AmountTo = amount,
                            ServiceID = serviceID
                        };

                        payments.Add(importPayment);
                    }
                }
                catch (Exception)
                {
                    // Rethrows unchanged, so any row failure ends the read after the finally
                    // cleanup.
                    throw;
                }
            }
            }
            finally
            {
                theWorkbook.Close(true, null, null);
                ExcelObj.Quit();

                releaseObject(worksheet);
                releaseObject(theWorkbook);
                releaseObject(ExcelObj);
            }

            return payments;
        }

        /// <summary>
        /// Each row is service ID in column 1, account in column 2 and amount in column 3. The
        /// service ID feeds both the commission lookup and ServiceID, with no splitting.
        /// </summary>
        public static List<ImportPayment> ReadAllUniversal(string fileName)
        {
            var payments = new List<ImportPayment>();
            int i = 0;

            // Create Excel object
            Excel.Application ExcelObj = new Excel.ApplicationClass();
            Excel.Workbook theWorkbook = ExcelObj.Workbooks.Open(fileName, 0, true, 5, "", "", true, Excel.XlPlatform.xlWindows, "\t", false, false, 0, true, 1, 0);
            Excel.Worksheet worksheet = (Excel.Worksheet)theWorkbook.Worksheets[1];
            Excel.Range range = worksheet.UsedRange;

            NumberRecognizer NR = new NumberRecognizer();

            Comissions.Commission comm = WinClient.Core.CommissionFactory.GetInstance();
            DateTime dt = DateTime.Now;

            // Reading starts at row 1. A header row fails to parse and is dropped by the catch
            // below; a later row that fails to parse fails the read.
            try
            {
            // If row 1 does parse, it is imported like any other row.
            for (i = 1; i <= range.Rows.Count; i++)
            {
                try
                {
                    string category = ((range.Cells[i, 1] as Excel.Range).get_Value(Missing.Value)).ToString();
                    string account = ((range.Cells[i, 2] as Excel.Range).get_Value(Missing.Value)).ToString();
                    decimal amount = Converter.Convert(((range.Cells[i, 3] as Excel.Range).get_Value(Missing.Value)).ToString());

                    decimal amount_to;
                    try
                    {
                        // A commission failure is caught here and never reaches the row catch. It
                        // leaves AmountTo equal to the amount.
                        amount_to = comm.Get_Amount_To(amount, category, dt, 0);
                    }
                    catch
                    {
                        amount_to = amount;
                    }

                    ImportPayment importPayment = new ImportPayment()
                    {
                        AccountNumber = account,
                        AmountFrom = amount,
                        AmountTo = amount_to,
                        ServiceID = category
                    };

                    payments.Add(importPayment);
                }
                catch (Exception)
                {
                    // Only a failure on row 1 is swallowed. For any later row the exception
                    // propagates.
                    if (i > 1)
                        throw;
                }
            }
            }
            finally
            {
                theWorkbook.Close(true, null, null);
                ExcelObj.Quit();

                releaseObject(worksheet);
                releaseObject(theWorkbook);
                releaseObject(ExcelObj);
            }

            return payments;
        }

        /// <summary>
        /// Освобождение памяти
        /// </summary>
        /// <param name="obj">Объект, который должен быть освобожден</param>
        private static void releaseObject(object obj)
        {
            // ReleaseComObject drops this wrapper's COM reference. Its exceptions, such as for an
            // argument that is not a COM object, are swallowed. Setting obj to null clears only
            // this parameter, not the caller's variable. The finally forces a full garbage
            // collection on every call, three per read.
            try
            {
                // Освобождаем объект
                Marshal.ReleaseComObject(obj);
                obj = null;
            }
            catch
            {
                obj = null;
            }
            finally
            {
                // Принудительная сборка мусора
                GC.Collect();
            }
        }
    }
}
