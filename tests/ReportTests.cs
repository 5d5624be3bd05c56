/*
 * Checks the text reports built from a FieldTestItem, and its check value. Tests answer MsgBox
 * questions by adding a handler to the singleton MsgBox and removing it in finally, so no answers
 * leak into WithNoHandlerEveryQuestionIsAnsweredNo, which relies on there being none. Report lines
 * are matched as whole substrings, padding included, so the column layout is part of what is
 * checked.
 */
using System;
using System.Collections.Generic;
using FieldTestReport;
using Util;
using Xunit;

namespace MP4000Tester.Tests
{
    public class FieldTestReportTests
    {
        [Fact]
        public void ReportHoldsTheSerialNumbersAndTheCheckValue()
        {
            // The arguments as the report shows them: "DEV-17" as DeviceID, "CONT-4" as
            // ContainerID, true as PASSED and "CTRL-9" as ControllerID.
            FieldTestItem item = new FieldTestItem("DEV-17", "CONT-4", true, "CTRL-9");
            FieldTestReport.FieldTestReport report = new FieldTestReport.FieldTestReport { TestItem = item };

            string text = report.GenerateReport();

            Assert.Contains("DeviceID:    DEV-17", text);
            Assert.Contains("ContainerID: CONT-4", text);
            Assert.Contains("ControllerID:        CTRL-9", text);
            // The run mode and the result, which the check value covers, are shown.
            Assert.Contains("RunMode:    0                             TestResult:  PASSED", text);
            Assert.Contains("CheckValue:          " + item.CheckValue(), text);
            Assert.Contains("<none>", text);
        }

        [Fact]
        public void OfflineReportAsksSixQuestionsAndListsTheAnswers()
        {
            List<string> asked = new List<string>();
            // The first, third and fifth questions get Yes and the others No, so each asserted
            // answer also fixes that question's place in the order.
            MsgBox.ShowMsgBoxEventHandler handler = e =>
            {
                asked.Add(e.Text);
                // Yes to every other question.
                return asked.Count % 2 == 1 ? MsgBoxResult.Yes : MsgBoxResult.No;
            };
            MsgBox.GetInstance().ShowMsgBox += handler;
            try
            {
                FieldTestReport.FieldTestReport report = new FieldTestReport.FieldTestReport { TestItem = new FieldTestItem("DEV-1", "CONT-1", false, "") };

                string text = report.GenerateOfflineReport("Dealer A", "Operator B");

                Assert.Equal(6, asked.Count);
                Assert.Contains("Does the red reset-indicator LED blinks? (Yes)", text);
                Assert.Contains("Is there any text or backlight light in display? (No)", text);
                Assert.Contains("Communication cable is properly connected in both ends? (No)", text);
                Assert.Contains("DealerName:    Dealer A", text);
                Assert.Contains("OperatorName:  Operator B", text);
                // No controller serial number: the device's stands in, in the check value too.
                Assert.Contains("ControllerID:        DEV-1", text);
                // The expected value is computed from an item with DEV-1 as its controller, and it
                // must equal the report's own value.
                Assert.Contains("CheckValue:          " + new FieldTestItem("DEV-1", "CONT-1", false, "DEV-1").CheckValue(), text);
            }
            finally
            {
                MsgBox.GetInstance().ShowMsgBox -= handler;
            }
        }

        [Fact]
        public void WithNoHandlerEveryQuestionIsAnsweredNo()
        {
            FieldTestReport.FieldTestReport report = new FieldTestReport.FieldTestReport { TestItem = new FieldTestItem("D", "C", false, "X") };

            // With no handler, every question comes back No, and empty dealer and operator names
            // are accepted.
            string text = report.GenerateOfflineReport("", "");

            Assert.Contains("Power switch is OK and set to ON? (No)", text);
            Assert.DoesNotContain("(Yes)", text);
        }

        [Fact]
        public void ConnectionErrorReportHoldsTheValuesPassed()
        {
            // A static call with no FieldTestItem; its result line reads FAILED.
            string text = ConnectionErrorReport.GenerateReport("DEV-2", "CONT-3", "CTRL-4", "Dealer", "Operator", "No answer");

            Assert.Contains("DeviceID:    DEV-2", text);
            Assert.Contains("ContainerID: CONT-3", text);
            Assert.Contains("ControllerID:        CTRL-4", text);
            Assert.Contains("DealerName:        Dealer", text);
            Assert.Contains("OperatorName:      Operator", text);
            Assert.Contains("OperatorComment:   No answer", text);
            Assert.Contains("TestResult:  FAILED", text);
        }
    }

    public class CheckValueTests
    {
        [Fact]
        public void CheckValueWeighsEachCharacterByItsPosition()
        {
            // Buffer "10F": '0'*1 + 'F'*2 = 188 = 0x00BC, XOR 0xFFFF gives FF43.
            Assert.Equal("FF43", new FieldTestItem("1", "", false, "").CheckValue());
        }

        [Fact]
        public void CheckValueIgnoresSurroundingBlanksAndFollowsTheResult()
        {
            FieldTestItem failed = new FieldTestItem("SN1", "C1", false, "K1");

            // Blanks around the serial numbers do not change the value, while the pass or fail
            // flag does.
            Assert.Equal(failed.CheckValue(), new FieldTestItem(" SN1 ", "C1 ", false, " K1").CheckValue());
            Assert.NotEqual(failed.CheckValue(), new FieldTestItem("SN1", "C1", true, "K1").CheckValue());
        }
    }
}
