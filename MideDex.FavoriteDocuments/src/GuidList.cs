/*
 * Holds the package, command-set and options-page identifier strings as constants, plus the
 * command-set identifier parsed once into a Guid.
 */
using System;

namespace MideDex.FavoriteDocuments
{
    static class GuidList
    {
        public const string guidFavoriteDocumentsPkgString = "e4b4ad14-81d5-4eb2-b04d-bd2e86aa4cd3";
        public const string guidFavoriteDocumentsCmdSetString = "bfeaacd5-b063-491e-9bb0-4f74b88b0db4";
        public const string guidPageGeneralString = "64892be9-09e4-4212-ac56-8b14ab3ad89b";

        public static readonly Guid guidFavoriteDocumentsCmdSet = new Guid(guidFavoriteDocumentsCmdSetString);
    }
}
