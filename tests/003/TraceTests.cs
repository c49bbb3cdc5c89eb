/*
 * Exercises trace persistence against a real database. Each test makes its codes and workers
 * unique through DatabaseFixture.Unique, so rows from other runs cannot match. Traces are written
 * with the static Trace.Save and read back through the Get and GetCode queries. The tests check
 * that a fetched trace updates its own row, that a save on a caller's connection follows that
 * connection's transaction, and how the query filters combine.
 */
using System;
using System.Linq;
using CalneVia.CData.SQL;
using MeterERP.Authorization;
using MeterERP.Core;
using MeterERP.Core.DB;
using Xunit;

namespace Tests
{
    /// <summary>Traces (MeterERP_Trace): save, update and the queries by worker, code, type and date.</summary>
    [Collection("Database")]
    public class TraceTests
    {
        /// <summary>
        /// Only the name is set. It is made unique so that the worker-based queries count just this
        /// test's rows.
        /// </summary>
        static PersonInfo Worker()
        {
            PersonInfo worker = PersonInfo.NewPersonInfo();
            worker.Name = DatabaseFixture.Unique("W");
            return worker;
        }

        [Fact]
        public void Trace_IsSavedForACodeAndReadBack()
        {
            PersonInfo worker = Worker();
            string code = DatabaseFixture.Unique("C");
            // The one-minute margin on each side allows the saved timestamp to fall a little
            // before or after this call.
            DateTime before = DateTime.Now.AddMinutes(-1);
            Assert.True(Trace.Save(code, worker, NoteType.BeAssembly, "组装完毕"));

            Trace trace = Trace.Get(code).Single();
            Assert.True(trace.Id > 0);
            Assert.Equal(worker.Name, trace.Worker);
            Assert.Equal(NoteType.BeAssembly, trace.NoteType);
            Assert.Equal("组装完毕", trace.TraceNote);
            Assert.InRange(trace.TraceDateTime, before, DateTime.Now.AddMinutes(1));
            // A trace loaded by Get comes back marked as neither new nor modified.
            Assert.False(trace.IsNew || trace.IsDirty);
        }

        [Fact]
        public void Trace_KeepsItsRowAcrossUpdates()
        {
            string code = DatabaseFixture.Unique("C");
            Assert.True(Trace.Save(code, Worker(), NoteType.Normal, "1"));
            Trace trace = Trace.Get(code).Single();
            int id = trace.Id;

            trace.TraceNote = "2";
            // Saving a loaded trace updates its existing row, so the Id stays the same.
            Assert.True(trace.Save());
            Assert.Equal(id, trace.Id);
            trace.NoteType = NoteType.Repair;
            Assert.True(trace.Save());

            Trace reread = Trace.Get(code).Single();
            Assert.Equal(id, reread.Id);
            Assert.Equal("2", reread.TraceNote);
            Assert.Equal(NoteType.Repair, reread.NoteType);
        }

        [Fact]
        public void Trace_SavedOnACallersConnectionFollowsItsTransaction()
        {
            string code = DatabaseFixture.Unique("C");
            using (SqlClient db = SQLDB.NewDB())
            {
                db.BeginTransaction();
                Assert.True(Trace.Save(code, Worker(), NoteType.Normal, "x", db));
                // The rollback discards the row, so the later Get, which runs without this
                // connection, finds nothing.
                db.Rollback();
            }
            Assert.Empty(Trace.Get(code));
        }

        [Fact]
        public void Trace_QueriesFilterByWorkerCodeTypeNoteAndDate()
        {
            PersonInfo worker = Worker();
            PersonInfo otherWorker = Worker();
            string prefix = DatabaseFixture.Unique("Q");
            string a = prefix + "A", b = prefix + "B", old = prefix + "O", foreign = prefix + "F";
            Assert.True(Trace.Save(a, worker, NoteType.SelfCheck, "自检合格"));
            Assert.True(Trace.Save(a, worker, NoteType.Normal, "入库"));
            Assert.True(Trace.Save(b, worker, NoteType.SelfCheck, "自检不合格"));
            Assert.True(Trace.Save(old, worker, NoteType.SelfCheck, "自检合格"));
            Assert.True(Trace.Save(foreign, otherWorker, NoteType.SelfCheck, "自检合格"));
            Trace oldTrace = Trace.Get(old).Single();
            // Moving this trace ten days back, to midnight of that day, gives the date-range
            // checks a row outside today.
            oldTrace.TraceDateTime = DateTime.Today.AddDays(-10);
            Assert.True(oldTrace.Save());

            // Four rows, because the foreign trace belongs to otherWorker and is not counted.
            Assert.Equal(4, Trace.Get(worker).Length);
            Assert.Equal(2, Trace.Get(a).Length);
            Assert.Equal(NoteType.Normal, Trace.Get(a, NoteType.Normal).Single().NoteType);

            DateTime today = DateTime.Today;
            Assert.Equal(new[] { a, b }, Trace.GetCode(worker, prefix, today, today, NoteType.SelfCheck));
            Assert.Equal(new[] { a }, Trace.GetCode(worker, prefix, today, today, NoteType.Normal));
            // Starting ten days back includes old. The next line ends yesterday and so leaves out
            // a and b, which were saved today.
            Assert.Equal(new[] { a, b, old }, Trace.GetCode(worker, prefix, today.AddDays(-10), today, NoteType.SelfCheck));
            Assert.Equal(new[] { old }, Trace.GetCode(worker, prefix, today.AddDays(-11), today.AddDays(-1), NoteType.SelfCheck));
            // A string in place of a NoteType filters by note text; only a has this note.
            Assert.Equal(new[] { a }, Trace.GetCode(worker, prefix, today, today, "入库"));
            // b's note contains this text and a's note does not, so the match tests for the text
            // inside the note.
            Assert.Equal(new[] { b }, Trace.GetCode(worker, prefix, today, today, "不合格"));
            // Narrowing the code prefix to B leaves only b, although a also has a note containing
            // this text.
            Assert.Equal(new[] { b }, Trace.GetCode(worker, prefix + "B", today, today, "自检"));
        }
    }
}
