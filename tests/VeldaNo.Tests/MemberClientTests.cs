/*
 * Unit tests of MemberClient's reshaping of the member document into benefit headers and
 * accumulator lists. One more test checks that a document fetch completes on a thread whose
 * synchronization context never runs posted work. The benefit tests seed the client's static cache
 * under the key GetBenefits reads, so no request leaves the process. Each of these tests uses its
 * own master id, so the cached documents of different tests do not overwrite each other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using VeldaNo.Cache;
using VeldaNo.Clients;
using VeldaNo.Models;
using VeldaNo.Helpers;
using Xunit;

namespace VeldaNo.Tests
{
    public class MemberClientTests
    {
        /// <summary>
        /// A single client is shared by every test, and the address given here is never contacted
        /// by the cache-backed tests.
        /// </summary>
        static readonly MemberClient _client = new MemberClient("http://localhost:1", "token");

        /// <summary>
        /// Every plan started a year ago. A null term date, or MinValue as used below, leaves a
        /// plan open in these tests.
        /// </summary>
        static PlanModel Plan(string name, DateTime? termDate, params CoveredMemberModel[] members)
        {
            return new PlanModel
            {
                PlanName = name,
                EffectiveDate = DateTime.Today.AddYears(-1),
                TermDate = termDate,
                CoveredMember = members.ToList(),
                PlanAccumulators = new List<AccumulatorModel>(),
            };
        }

        /// <summary>
        /// With no accumulators passed, params gives an empty list rather than null.
        /// </summary>
        static CoveredMemberModel Member(int id, DateTime? termDate = null, params AccumulatorModel[] accumulators)
        {
            return new CoveredMemberModel { MemberId = id, EnrolleeName = "Member " + id, TermDate = termDate, Accumulators = accumulators.ToList() };
        }

        // GetBenefits reads the member document through the client's cache, so no server is asked.
        static List<BenefitsHeaderModel> Benefits(int masterId, params PlanModel[] plans)
        {
            // The key must match the one the document fetch caches under: "GetMemberDocument_" and
            // the master id, e.g. GetMemberDocument_9101.
            CacheDictionary<string, MasterMemberModel>.Store($"GetMemberDocument_{masterId}", new MasterMemberModel { MasterId = masterId, Plan = plans.ToList() });
            return _client.GetBenefits(masterId);
        }

        [Fact]
        public void GetBenefitsDropsAPlanThatEndsToday()
        {
            // A term date equal to today counts as ended, so only "Open" survives, and its null
            // term date is shown as "---".
            var result = Benefits(9101,
                Plan("Open", null, Member(1)),
                Plan("EndsToday", DateTime.Today, Member(1)));

            var header = Assert.Single(result);
            Assert.Equal(new[] { "Open" }, header.Select(p => p.PlanName));
            Assert.Equal("---", header[0].TermDate);
        }

        [Fact]
        public void GetBenefitsSkipsAMemberWhoseCoverageEnded()
        {
            // Member 2's coverage ended yesterday. The result holds one header per member still
            // covered, with the member id in MasterId, so only 1 is left.
            var result = Benefits(9102,
                Plan("Open", DateTime.MinValue, Member(1), Member(2, DateTime.Today.AddDays(-1))));

            Assert.Equal(new[] { 1 }, result.Select(h => h.MasterId));
        }

        [Fact]
        public void GetFamilyAccumulatorsHoldsEveryPlanIncludingEndedOnes()
        {
            // This plan ended a year ago and yet must still appear in the family list.
            var ended = Plan("Ended", DateTime.Today.AddYears(-1));
            ended.PlanAccumulators.Add(new AccumulatorModel { Name = "Deductible", CurrentAmount = 100, Limit = 500 });
            var open = Plan("Open", null);
            open.PlanAccumulators.Add(new AccumulatorModel { Name = "Out of pocket", CurrentAmount = 50, Limit = 2000 });

            // All plans come back as one group flagged IsFamily, in the order the document lists
            // them.
            var family = Assert.Single(_client.GetFamilyAccumulators(new MasterMemberModel { Plan = new List<PlanModel> { ended, open } }));

            Assert.True(family.IsFamily);
            Assert.Equal(new[] { "Ended", "Open" }, family.Select(a => a.PlanName));
        }

        [Fact]
        public void GetEnrolleeAccumulatorsJoinsAMembersPlansAndSkipsMembersWithout()
        {
            // Member 1 is on both plans with one accumulator each, while member 2 is on Medical
            // with none.
            var document = new MasterMemberModel
            {
                Plan = new List<PlanModel>
                {
                    Plan("Medical", null, Member(1, null, new AccumulatorModel { Name = "Deductible" }), Member(2)),
                    Plan("Dental", null, Member(1, null, new AccumulatorModel { Name = "Annual max" })),
                }
            };

            // Member 2 has no accumulators and is skipped, and member 1's lists are joined in plan
            // order.
            var member = Assert.Single(_client.GetEnrolleeAccumulators(document, 1));

            Assert.Equal("Member 1", member.FullName);
            Assert.Equal(new[] { "Deductible", "Annual max" }, member.Select(a => a.AccumulatorName));
        }

        // A UI thread that is blocked in a synchronous call never runs what is posted to it.
        class BlockedUiContext : SynchronizationContext
        {
            /// <summary>
            /// Dropping every posted callback means a continuation that waits to resume on this
            /// context never runs. The Join timeout below turns such a hang into a failure.
            /// </summary>
            public override void Post(SendOrPostCallback d, object state)
            {
            }
        }

        [Fact]
        public void GetMemberDocumentCompletesOnABlockedUiThread()
        {
            // Binding to port 0 lets the OS pick a free port, and the probe is stopped at once so
            // HttpListener can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add($"http://localhost:{port}/");
                listener.Start();
                // Serves one request only: the document path for 9103 gets a JSON body with that
                // id, and any other path gets an empty body.
                listener.BeginGetContext(ar =>
                {
                    var context = listener.EndGetContext(ar);
                    var body = Encoding.UTF8.GetBytes(context.Request.Url.AbsolutePath == string.Format(APIHelper._memberDocument, 9103) ? "{\"MasterId\":9103}" : "");
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }, null);

                // App._configDev is static, so the old value is kept here and restored right after
                // Join, before any assert can throw.
                var configuration = App._configDev;
                App._configDev = new ConfigurationModel { BaseUrl = $"http://localhost:{port}" };
                MasterMemberModel document = null;
                Exception error = null;
                // A background thread cannot keep the test process alive if the call hangs.
                var uiThread = new Thread(() =>
                {
                    // The context is installed before the call, so the client's awaits capture
                    // this one.
                    SynchronizationContext.SetSynchronizationContext(new BlockedUiContext());
                    try
                    {
                        document = _client.GetMemberDocument(9103);
                    }
                    catch (Exception ex)
                    {
                        error = ex;
                    }
                }) { IsBackground = true };
                uiThread.Start();

                // Ten seconds bounds the wait, and false means the thread never finished.
                var finished = uiThread.Join(TimeSpan.FromSeconds(10));
                App._configDev = configuration;

                Assert.True(finished);
                Assert.Null(error);
                Assert.Equal(9103, document.MasterId);
            }
        }
    }
}
