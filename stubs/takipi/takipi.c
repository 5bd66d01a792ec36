/*
 * Stand-in for the TaKIPI tagger, which cannot be had here. It is not the tagger: it only cuts
 * the text into tokens (each run of letters and digits, and each other visible character) and
 * gives every token its own form as base and the tag of an unknown word, "ign", in the tagged
 * text format that TaggerLib's TaggedTextReader reads (one chunk a sentence, ended by . ! or ?).
 *
 * Built twice by the build:
 *   - as libTaKIPI_static.so, a shared library with the three entry points that
 *     FormTakipiConsole imports (TaggerStart, TaggerEnd, Tag). The imports name them in their
 *     Windows form ("?Tag@@YAPADPBD@Z"), which an ELF linker cannot give a symbol, so the
 *     program's .config maps the library and each entry point to these names (Mono dllmap);
 *   - with -DPROGRAM as Tools/Takipi/takipi.exe, the program TaKIPI.Parse runs:
 *     takipi.exe -i input.txt -o output.xml
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef struct { char *text; size_t length, size; } buffer;

static void append(buffer *b, const char *s, size_t n)
{
    if (b->length + n + 1 > b->size) {
        b->size = (b->length + n + 1) * 2;
        b->text = realloc(b->text, b->size);
    }
    memcpy(b->text + b->length, s, n);
    b->length += n;
    b->text[b->length] = 0;
}

static void append_escaped(buffer *b, const char *s, size_t n)
{
    for (size_t i = 0; i < n; i++) {
        if (s[i] == '&') append(b, "&amp;", 5);
        else if (s[i] == '<') append(b, "&lt;", 4);
        else if (s[i] == '>') append(b, "&gt;", 4);
        else append(b, s + i, 1);
    }
}

static int is_word(unsigned char c)
{
    return (c >= '0' && c <= '9') || (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || c >= 0x80;
}

/* The tagged text of a whole input, in a buffer the caller frees. */
static char *tag_text(const char *text)
{
    buffer b = { NULL, 0, 0 };
    int open = 0;
    append(&b, "", 0);
    for (size_t i = 0; text[i]; ) {
        unsigned char c = (unsigned char)text[i];
        if (c <= ' ') { i++; continue; }
        size_t n = 1;
        if (is_word(c)) while (text[i + n] && is_word((unsigned char)text[i + n])) n++;
        if (!open) { append(&b, "<chunk type=\"s\">\n", 17); open = 1; }
        append(&b, "<tok>\n<orth>", 12);
        append_escaped(&b, text + i, n);
        append(&b, "</orth>\n<lex disamb=\"1\"><base>", 30);
        append_escaped(&b, text + i, n);
        append(&b, "</base><ctag>ign</ctag></lex>\n</tok>\n", 37);
        if (n == 1 && (c == '.' || c == '!' || c == '?')) { append(&b, "</chunk>\n", 9); open = 0; }
        i += n;
    }
    if (open) append(&b, "</chunk>\n", 9);
    return b.text;
}

void TaggerStart(void) {}
void TaggerEnd(void) {}
/* The library owns the text it returns and keeps it until the next call. */
static char *last;
char *Tag(const char *text) { free(last); return last = tag_text(text ? text : ""); }

#ifdef PROGRAM
int main(int argc, char **argv)
{
    const char *input = NULL, *output = NULL;
    for (int i = 1; i + 1 < argc; i += 2) {
        if (!strcmp(argv[i], "-i")) input = argv[i + 1];
        else if (!strcmp(argv[i], "-o")) output = argv[i + 1];
    }
    if (!input || !output) { fprintf(stderr, "usage: takipi -i input -o output\n"); return 2; }
    FILE *in = fopen(input, "rb");
    if (!in) { perror(input); return 1; }
    buffer text = { NULL, 0, 0 };
    char chunk[4096];
    size_t n;
    append(&text, "", 0);
    while ((n = fread(chunk, 1, sizeof chunk, in)) > 0) append(&text, chunk, n);
    fclose(in);
    char *tagged = tag_text(text.text);
    FILE *out = fopen(output, "wb");
    if (!out) { perror(output); return 1; }
    fprintf(out, "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<corpus tagset=\"takipi\">\n%s</corpus>\n", tagged);
    fclose(out);
    return 0;
}
#endif
