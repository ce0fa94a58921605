// Stands in for the plan's documents service (APIHelper._ezbBaseUrl): ID card faces, e-mailed/faxed/new cards, EOBs, plan documents, network links.
using System.Text;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace VeldaNo.Server
{
    public static class Documents
    {
        public static void Map(WebApplication app, RouteGroupBuilder secured, Store store)
        {
            secured.MapGet("/api/IdCard/Front/{memberNumber}", (string memberNumber) => StubServer.Json(Faces(store, memberNumber, "Front")));

            secured.MapGet("/api/IdCard/Back/{memberNumber}", (string memberNumber) =>
            {
                var faces = Faces(store, memberNumber, "Back");
                return StubServer.Json(faces.Count > 0 ? faces : new JsonObject { ["Message"] = "No back image on file." });
            });

            secured.MapGet("/api/IdCard/Email/{memberNumber}/{email}/{cardIndex:int}", (string memberNumber, string email, int cardIndex) =>
                SendCard(store, memberNumber, cardIndex, "IdCardEmail", email));

            secured.MapGet("/api/IdCard/Fax/{memberNumber}/{faxNumber}/{cardIndex:int}", (string memberNumber, string faxNumber, int cardIndex) =>
                SendCard(store, memberNumber, cardIndex, "IdCardFax", faxNumber));

            secured.MapGet("/api/IdCard/RequestCopy/{memberNumber}", (string memberNumber) =>
            {
                var member = Holder(store, memberNumber);
                if (member == null)
                {
                    return Results.NotFound();
                }
                var document = member["Document"];
                var address = $"{document["FullName"]}, {document["Address1"]} {document["Address2"]}, {document["City"]}, {document["State"]} {document["ZipCode"]}";
                store.Send("IdCardRequest", address, "New ID card", $"A new ID card for member number {memberNumber}.");
                return Results.Json($"A new ID card will be mailed to {document["Address1"]}, {document["City"]}.");
            });

            // The EOB of a claim, named by member number and claim number (8 digits) + worksheet (2 digits);
            // a pending claim has none yet.
            secured.MapGet("/api/Eob/{memberNumber}/{claimKey}", (HttpRequest request, string memberNumber, string claimKey) =>
                (string)Claim(store, memberNumber, claimKey)?["Status"] is null or "Pending"
                    ? Results.NotFound()
                    : Results.Json($"{request.Scheme}://{request.Host}/api/Eob/File/{memberNumber}/{claimKey}"));

            app.MapGet("/api/Eob/File/{memberNumber}/{claimKey}", (string memberNumber, string claimKey) =>
            {
                var claim = Claim(store, memberNumber, claimKey);
                return claim == null
                    ? Results.NotFound()
                    : Results.File(Pdf($"Explanation of benefits, claim {claimKey}, {claim["Provider"]}, paid by plan {claim["PaidByPlan"]}"), "application/pdf");
            });

            secured.MapGet("/api/PlanDocuments/{memberNumber}", (string memberNumber, string planNumber) =>
            {
                var member = Holder(store, memberNumber);
                var known = member != null && Store.Plans(member).Any(p => (string)p["PlanNumber"] == planNumber);
                return StubServer.Json(new JsonObject
                {
                    ["IsScuess"] = known,
                    ["AvailablePlanDocuments"] = known ? store.Data["planDocuments"][planNumber]?.DeepClone() ?? new JsonArray() : new JsonArray(),
                });
            });

            app.MapGet("/api/PlanDocuments/File/{fileId}", (string fileId) =>
            {
                var document = store.Data["planDocuments"].AsObject().SelectMany(p => p.Value.AsArray()).FirstOrDefault(d => (string)d["FileId"] == fileId);
                return document == null ? Results.NotFound() : Results.File(Pdf((string)document["PlanDocumentName"]), "application/pdf");
            });

            secured.MapGet("/api/NetworkLinks/{memberNumber}", (string memberNumber) =>
            {
                var member = Holder(store, memberNumber);
                var group = member == null ? null : (string)Store.Plans(member).First(p => Numbers(p).Contains(memberNumber))["GroupNumber"];
                var links = group == null ? null : store.Data["networkLinks"][group];
                return StubServer.Json(new JsonObject { ["IsSuccess"] = links != null, ["NetworkLinks"] = links?.DeepClone() ?? new JsonArray() });
            });
        }

        private static IEnumerable<string> Numbers(JsonObject plan)
        {
            return plan["CoveredMember"].AsArray().Select(c => (string)c["IndividualMemberNumber"]).Append((string)plan["MemberNumber"]);
        }

        /// <summary>
        /// The member record holding a plan under this member number (its own or a covered member's).
        /// </summary>
        private static JsonObject Holder(Store store, string memberNumber)
        {
            return store.Members.FirstOrDefault(m => Store.Plans(m).Any(p => Numbers(p).Contains(memberNumber)));
        }

        private static JsonArray Faces(Store store, string memberNumber, string face)
        {
            return store.Data["idCards"][memberNumber]?[face]?.DeepClone().AsArray() ?? new JsonArray();
        }

        private static IResult SendCard(Store store, string memberNumber, int cardIndex, string kind, string to)
        {
            if (cardIndex < 0 || cardIndex >= Faces(store, memberNumber, "Front").Count)
            {
                return StubServer.Json(null);
            }
            store.Send(kind, to, "Your ID card", $"ID card {cardIndex + 1} of member number {memberNumber}, front and back.");
            return Results.Json(kind == "IdCardFax" ? "Fax sent" : Sso.EmailSent);
        }

        private static JsonNode Claim(Store store, string memberNumber, string claimKey)
        {
            return store.Members.SelectMany(m => store.List(m, "Claims")).FirstOrDefault(c => (string)c["MemberNumber"] == memberNumber
                && ((int)c["ClaimNumber"]).ToString("D8") + ((int)c["WorkSheet"]).ToString("D2") == claimKey);
        }

        /// <summary>
        /// A one-page PDF showing one line of text.
        /// </summary>
        private static byte[] Pdf(string text)
        {
            var line = text.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
            var content = $"BT /F1 12 Tf 40 760 Td ({line}) Tj ET";
            var objects = new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] /Contents 4 0 R /Resources << /Font << /F1 5 0 R >> >> >>",
                $"<< /Length {content.Length} >>\nstream\n{content}\nendstream",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>",
            };
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objects.Length; i++)
            {
                offsets.Add(pdf.Length);
                pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
            }
            var xref = pdf.Length;
            pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
            foreach (var offset in offsets)
            {
                pdf.Append($"{offset:D10} 00000 n \n");
            }
            pdf.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
            return Encoding.Latin1.GetBytes(pdf.ToString());
        }
    }
}
