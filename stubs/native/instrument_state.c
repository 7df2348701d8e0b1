/* The state files of the simulated instruments (see instrument_state.h): a reader and writer
   shared by the native instrument stand-ins. */
#include "instrument_state.h"

#include <dirent.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef struct
{
    char *key;
    char *value;
} pair;

typedef struct
{
    char *name;
    pair *pairs;
    int count;
} section;

struct istate
{
    char *path;
    section *sections;
    int count;
};

static char *trim(char *text)
{
    char *end;
    while (*text == ' ' || *text == '\t')
        text++;
    end = text + strlen(text);
    while (end > text && (end[-1] == ' ' || end[-1] == '\t' || end[-1] == '\r' || end[-1] == '\n'))
        *--end = 0;
    return text;
}

static section *add_section(istate *s, const char *name)
{
    section *added;
    s->sections = realloc(s->sections, (s->count + 1) * sizeof(section));
    added = &s->sections[s->count++];
    added->name = strdup(name);
    added->pairs = NULL;
    added->count = 0;
    return added;
}

static istate *load(const char *path)
{
    char line[4096];
    FILE *file = fopen(path, "r");
    istate *s;
    section *current = NULL;
    if (!file)
        return NULL;
    s = calloc(1, sizeof(istate));
    s->path = strdup(path);
    while (fgets(line, sizeof line, file))
    {
        char *text = trim(line), *equals;
        if (*text == 0 || *text == '#')
            continue;
        if (*text == '[')
        {
            char *close = strchr(text, ']');
            if (close)
                *close = 0;
            current = add_section(s, trim(text + 1));
            continue;
        }
        equals = strchr(text, '=');
        if (!equals)
            continue;
        *equals = 0;
        if (!current)
            current = add_section(s, "");
        current->pairs = realloc(current->pairs, (current->count + 1) * sizeof(pair));
        current->pairs[current->count].key = strdup(trim(text));
        current->pairs[current->count].value = strdup(trim(equals + 1));
        current->count++;
    }
    fclose(file);
    return s;
}

static section *find_section(istate *s, const char *name, int index)
{
    int i;
    for (i = 0; s && i < s->count; i++)
        if (strcmp(s->sections[i].name, name) == 0 && index-- == 0)
            return &s->sections[i];
    return NULL;
}

static int model_fits(const char *models, const char *model)
{
    size_t length = strlen(model);
    const char *at = models;
    if (!models)
        return 1;
    while (*at)
    {
        size_t part = strcspn(at, "|");
        if (part == length && strncmp(at, model, length) == 0)
            return 1;
        at += part;
        if (*at == '|')
            at++;
    }
    return 0;
}

static int by_name(const void *a, const void *b)
{
    return strcmp(*(char *const *)a, *(char *const *)b);
}

istate *istate_find_nth(const char *models, int n)
{
    const char *folder = getenv("OBBERA_INSTRUMENTS");
    DIR *dir;
    struct dirent *entry;
    char **names = NULL;
    int count = 0, i;
    istate *found = NULL;
    if (!folder || !(dir = opendir(folder)))
        return NULL;
    while ((entry = readdir(dir)))
        if (entry->d_name[0] != '.')
        {
            names = realloc(names, (count + 1) * sizeof(char *));
            names[count++] = strdup(entry->d_name);
        }
    closedir(dir);
    qsort(names, count, sizeof(char *), by_name);
    for (i = 0; i < count; i++)
    {
        char path[4096];
        istate *s;
        const char *model;
        snprintf(path, sizeof path, "%s/%s", folder, names[i]);
        s = found ? NULL : load(path);
        model = istate_get(s, "device", 0, "model");
        if (model && model_fits(models, model) && n-- == 0)
            found = s;
        else
            istate_free(s);
        free(names[i]);
    }
    free(names);
    return found;
}

istate *istate_find(const char *models, const char *serial)
{
    int n;
    istate *s;
    for (n = 0; (s = istate_find_nth(models, n)); n++)
    {
        const char *own = istate_get(s, "device", 0, "serial");
        if (!serial || !*serial || (own && strcmp(own, serial) == 0))
            return s;
        istate_free(s);
    }
    return NULL;
}

const char *istate_get(istate *s, const char *name, int index, const char *key)
{
    section *found = find_section(s, name, index);
    int i;
    for (i = 0; found && i < found->count; i++)
        if (strcmp(found->pairs[i].key, key) == 0)
            return found->pairs[i].value;
    return NULL;
}

long istate_get_int(istate *s, const char *name, int index, const char *key, long dflt)
{
    const char *value = istate_get(s, name, index, key);
    return value && *value ? strtol(value, NULL, 0) : dflt;
}

double istate_get_double(istate *s, const char *name, int index, const char *key, double dflt)
{
    const char *value = istate_get(s, name, index, key);
    return value && *value ? strtod(value, NULL) : dflt;
}

int istate_set(istate *s, const char *name, int index, const char *key, const char *value)
{
    section *found = find_section(s, name, index);
    int i;
    if (!found)
        return -1;
    for (i = 0; i < found->count; i++)
        if (strcmp(found->pairs[i].key, key) == 0)
        {
            free(found->pairs[i].value);
            found->pairs[i].value = strdup(value);
            return 0;
        }
    found->pairs = realloc(found->pairs, (found->count + 1) * sizeof(pair));
    found->pairs[found->count].key = strdup(key);
    found->pairs[found->count].value = strdup(value);
    found->count++;
    return 0;
}

int istate_set_int(istate *s, const char *name, int index, const char *key, long value)
{
    char text[32];
    snprintf(text, sizeof text, "%ld", value);
    return istate_set(s, name, index, key, text);
}

int istate_count(istate *s, const char *name)
{
    int i, count = 0;
    for (i = 0; s && i < s->count; i++)
        if (strcmp(s->sections[i].name, name) == 0)
            count++;
    return count;
}

int istate_add(istate *s, const char *name)
{
    add_section(s, name);
    return istate_count(s, name) - 1;
}

static void free_section(section *gone)
{
    int i;
    for (i = 0; i < gone->count; i++)
    {
        free(gone->pairs[i].key);
        free(gone->pairs[i].value);
    }
    free(gone->pairs);
    free(gone->name);
}

void istate_remove(istate *s, const char *name, int index)
{
    section *gone = find_section(s, name, index);
    if (!gone)
        return;
    free_section(gone);
    memmove(gone, gone + 1, (s->sections + s->count - gone - 1) * sizeof(section));
    s->count--;
}

int istate_save(istate *s)
{
    char temporary[4200];
    FILE *file;
    int i, j;
    snprintf(temporary, sizeof temporary, "%s.tmp", s->path);
    if (!(file = fopen(temporary, "w")))
        return -1;
    for (i = 0; i < s->count; i++)
    {
        if (*s->sections[i].name)
            fprintf(file, "%s[%s]\n", i ? "\n" : "", s->sections[i].name);
        for (j = 0; j < s->sections[i].count; j++)
            fprintf(file, "%s=%s\n", s->sections[i].pairs[j].key, s->sections[i].pairs[j].value);
    }
    fclose(file);
    return rename(temporary, s->path);
}

void istate_free(istate *s)
{
    int i;
    if (!s)
        return;
    for (i = 0; i < s->count; i++)
        free_section(&s->sections[i]);
    free(s->sections);
    free(s->path);
    free(s);
}
